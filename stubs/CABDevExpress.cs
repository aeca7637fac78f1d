// Stand-in for CABDevExpress, which can't be had here: the dock manager smart part info and a dock
// workspace that shows each smart part in a titled panel, docked as its info says, with a close button.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using Microsoft.Practices.CompositeUI.SmartParts;

namespace CABDevExpress.SmartPartInfos
{
    public class DockManagerSmartPartInfo : ISmartPartInfo
    {
        public string Name { get; set; }
        public string Title { get; set; }
        public DockingStyle Dock { get; set; }
    }
}

namespace CABDevExpress.Workspaces
{
    using CABDevExpress.SmartPartInfos;

    public class DockManagerWorkspace : IWorkspace
    {
        private readonly Control _host;
        private readonly Dictionary<object, Panel> _panels = new Dictionary<object, Panel>();

        public DockManagerWorkspace(Control host)
        {
            _host = host;
        }

        public ICollection<object> SmartParts
        {
            get { return _panels.Keys; }
        }

        public void Show(object smartPart)
        {
            var info = (DockManagerSmartPartInfo)((ISmartPartInfoProvider)smartPart).GetSmartPartInfo(typeof(DockManagerSmartPartInfo));
            var control = (Control)smartPart;
            control.Dock = DockStyle.Fill;
            var close = new Button { Text = "X", Dock = DockStyle.Right, Width = 24 };
            var title = new Label { Text = info.Title, Dock = DockStyle.Top, Height = 24 };
            title.Controls.Add(close);
            var panel = new Panel { Name = info.Name, Text = info.Title, Width = 320, BorderStyle = BorderStyle.FixedSingle,
                                    Dock = (DockStyle)Enum.Parse(typeof(DockStyle), info.Dock.ToString()) };
            panel.Controls.Add(control);
            panel.Controls.Add(title);
            close.Click += (sender, e) => Close(smartPart);
            _panels[smartPart] = panel;
            _host.Controls.Add(panel);
        }

        /// <summary>
        /// Takes the panel away and keeps the smart part, so that it can be shown again.
        /// </summary>
        public void Close(object smartPart)
        {
            var panel = _panels[smartPart];
            _panels.Remove(smartPart);
            panel.Controls.Remove((Control)smartPart);
            _host.Controls.Remove(panel);
            panel.Dispose();
        }
    }
}
