// Stand-in for DevExpress bars, docking and ribbon, which can't be had here: a bar button item, its
// two-key shortcut, the docking styles, and a ribbon group/toolbar that shows items as buttons.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;

namespace DevExpress.XtraBars
{
    public class BarButtonItem
    {
        public string Caption { get; set; }
        public string Hint { get; set; }
        public Image Glyph { get; set; }
        public Image LargeGlyph { get; set; }
        public BarShortcut ItemShortcut { get; set; }

        public event EventHandler ItemClick;

        public void PerformClick()
        {
            ItemClick?.Invoke(this, EventArgs.Empty);
        }
    }

    public class BarShortcut
    {
        public BarShortcut(Keys key1, Keys key2)
        {
            Key1 = key1;
            Key2 = key2;
        }

        public Keys Key1 { get; private set; }
        public Keys Key2 { get; private set; }
    }
}

namespace DevExpress.XtraBars.Docking
{
    public enum DockingStyle
    {
        Right
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    /// <summary>
    /// A ribbon page group or quick-access toolbar: each added item is a button that clicks the item.
    /// </summary>
    public class RibbonItemGroup : FlowLayoutPanel, IUIElementAdapter
    {
        private readonly ToolTip _toolTip = new ToolTip();
        private Keys _pendingKey;

        public RibbonItemGroup()
        {
            Dock = DockStyle.Top;
            AutoSize = true;
        }

        public List<BarButtonItem> Items { get; } = new List<BarButtonItem>();

        public void Add(object uiElement)
        {
            var item = (BarButtonItem)uiElement;
            var button = new Button { Text = item.Caption, Image = item.Glyph, AutoSize = true, TextImageRelation = TextImageRelation.ImageBeforeText };
            button.Click += (sender, e) => item.PerformClick();
            _toolTip.SetToolTip(button, item.Hint);
            Controls.Add(button);
            Items.Add(item);
        }

        /// <summary>
        /// Takes a key press; the second key of an item's shortcut, right after its first, clicks it.
        /// Modifier keys alone are passed over. Returns whether the key was used.
        /// </summary>
        public bool ProcessShortcut(Keys keys)
        {
            var keyCode = keys & Keys.KeyCode;
            if (keyCode == Keys.ControlKey || keyCode == Keys.ShiftKey || keyCode == Keys.Menu) return false;
            var item = Items.FirstOrDefault(i => i.ItemShortcut != null && i.ItemShortcut.Key1 == _pendingKey && i.ItemShortcut.Key2 == keys);
            _pendingKey = item == null && Items.Any(i => i.ItemShortcut != null && i.ItemShortcut.Key1 == keys) ? keys : Keys.None;
            item?.PerformClick();
            return item != null || _pendingKey != Keys.None;
        }
    }
}
