using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

// The parts share static state: Common.ApplicationVersionPath and the RegInfoSettings instance.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class StarterTests
    {
        [Fact]
        public void MainDecryptsTheModuleAndOpensItsMainForm()
        {
            string opened = null;
            Exception error = null;
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);
            Thread thread = new Thread(() =>
            {
                Application.Idle += (sender, e) =>
                {
                    opened = Application.OpenForms[0].GetType().FullName;
                    Application.ExitThread();
                };
                try
                {
                    Assembly.Load("Starter").GetType("Starter.Program")
                        .GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();

            Assert.True(thread.Join(TimeSpan.FromMinutes(1)));
            Assert.Null(error);
            Assert.Equal("NetworkPing.View.MainForm", opened);
        }
    }
}
