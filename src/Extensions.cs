/*
 * Extension methods that bracket a batch of document edits. BeginDraw can open a command group,
 * keep the selection, and switch optimisation on and events off. EndDraw closes the group,
 * restores those settings and refreshes, so each BeginDraw needs a matching EndDraw.
 */
namespace WelleNex
{
    public static class Extensions
    {
        public static void BeginDraw(this Corel.Interop.VGCore.Application app, bool commandGroup = true, bool optimization = true,
            bool enableEvents = false, bool preserveSelection = true)
        {
            if (app.ActiveDocument != null)
            {
                if( commandGroup )
                {
                    app.ActiveDocument.BeginCommandGroup();
                }

                if( preserveSelection )
                {
                    // Passing false leaves the document's existing setting untouched rather than
                    // clearing it.
                    app.ActiveDocument.PreserveSelection = preserveSelection;
                }
            }

            app.Optimization = optimization;
            app.EventsEnabled = enableEvents;
        }

        public static void EndDraw(this Corel.Interop.VGCore.Application app)
        {
            if( app.ActiveDocument != null)
            {
                app.ActiveDocument.EndCommandGroup();
                app.ActiveDocument.PreserveSelection = false;
            }

            app.Optimization = false;
            app.EventsEnabled = true;
            app.Refresh();
        }
    }
}
