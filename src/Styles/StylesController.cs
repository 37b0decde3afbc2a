/*
 * Reads CorelDRAW's WindowScheme colour preference and stores implicit styles, keyed by control
 * type, in the dictionary given to the constructor. Labels, CheckBoxes, Buttons, ComboBoxes and
 * StackPanels in that dictionary's scope then get a dark or light background and text colour.
 * Nothing changes until LoadThemeFromPreference runs, and running it again overwrites the same
 * five keys.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace WelleNex.Styles
{
    // Gives the docker's controls the colours of CorelDRAW's colour scheme, dark or light.
    public class StylesController
    {
        private ResourceDictionary m_Resources;
        private Corel.Interop.VGCore.Application m_CorelApp;

        public StylesController(ResourceDictionary resources, Corel.Interop.VGCore.Application app)
        {
            m_Resources = resources;
            m_CorelApp = app;
        }

        public void LoadThemeFromPreference()
        {
            object scheme = m_CorelApp.GetApplicationPreferenceValue("WindowScheme", "Colors");
            // A null preference counts as light; a value containing "Dark", or exactly "Black",
            // counts as dark.
            bool bDark = scheme != null && (scheme.ToString().Contains("Dark") || scheme.ToString() == "Black");

            Brush background = bDark ? new SolidColorBrush(Color.FromRgb(0x3C, 0x3C, 0x3C)) : Brushes.WhiteSmoke;
            Brush foreground = bDark ? Brushes.WhiteSmoke : Brushes.Black;

            foreach (System.Type type in new System.Type[] { typeof(Label), typeof(CheckBox), typeof(Button), typeof(ComboBox), typeof(StackPanel) })
            {
                Style style = new Style(type);
                style.Setters.Add(new Setter(Panel.BackgroundProperty, background));
                // StackPanel is a Panel, not a Control, so it only gets the background.
                if (type != typeof(StackPanel))
                {
                    style.Setters.Add(new Setter(Control.ForegroundProperty, foreground));
                }
                m_Resources[type] = style;
            }
        }
    }
}
