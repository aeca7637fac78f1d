using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using LANNOLOR.Welrilio.PropertyExplorer;

namespace PropertyExplorer.Tests
{
    public class JobTests : ShellTest
    {
        [Fact]
        public void ModuleLoadPutsThePropertiesButtonOnBothSitesAndRegistersTheView()
        {
            var button = Shell.ViewGroup.Items.Single();
            Assert.Same(button, Shell.QuickAccessToolbar.Items.Single());
            Assert.Equal("&Properties", button.Caption);
            Assert.IsType<PropertyExploreView>(ModuleWorkItem.SmartParts["PropertyExplorerView"]);
        }
    }
}
