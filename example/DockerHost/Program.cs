using System;
using System.Windows;

namespace DockerHost
{
    // Does CorelDRAW's part for the docker and no more: the CorelDRAW stand-in application with a document,
    // and the docker created with it and shown in a window.
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Corel.Interop.VGCore.Application corelApp = new Corel.Interop.VGCore.Application();
            corelApp.CreateDocument();

            Window window = new Window { Title = "WelleNex", Width = 260, Height = 560 };
            window.Content = new WelleNex.DockerUI(corelApp);
            new System.Windows.Application().Run(window);
        }
    }
}
