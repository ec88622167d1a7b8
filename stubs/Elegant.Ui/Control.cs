// Stand-in for Elegant.Ui (a commercial WinForms ribbon library): the control base class, screen
// tips, commands and the process-wide settings, built on System.Windows.Forms.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Forms = System.Windows.Forms;

namespace Elegant.Ui
{
    /// <summary>
    /// Base of every control here: an owner-drawn WinForms control with an id, a screen tip shown as
    /// a tool tip, the informativeness hints of the designer code and an optional command.
    /// </summary>
    public class Control : Forms.Control
    {
        private static ToolTip _tip;
        private Command _command;

        public Control()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            SetStyle(ControlStyles.StandardDoubleClick, false);
            ScreenTip = new ScreenTip();
        }

        public string Id { get; set; }

        public ScreenTip ScreenTip { get; private set; }

        public string InformativenessFixedLevel { get; set; }

        public string InformativenessMinimumLevel { get; set; }

        public string InformativenessMaximumLevel { get; set; }

        public string CommandName { get; set; }

        /// <summary>
        /// The command set here, or else the one registered under CommandName.
        /// </summary>
        public Command Command
        {
            get { return _command ?? Elegant.Ui.Command.Find(CommandName); }
            set
            {
                _command = value;
                CommandName = value == null ? null : value.Name;
            }
        }

        internal static ToolTip Tip
        {
            get { return _tip ?? (_tip = new ToolTip()); }
        }

        internal string Level
        {
            get { return InformativenessFixedLevel ?? InformativenessMinimumLevel ?? InformativenessMaximumLevel ?? string.Empty; }
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            base.OnMouseEnter(e);
            string tip = ScreenTip.ToString();
            if (tip.Length > 0 || _tip != null)
            {
                Tip.SetToolTip(this, tip);
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        internal static TextFormatFlags Flags(ContentAlignment alignment)
        {
            int a = (int)alignment;
            TextFormatFlags flags = TextFormatFlags.WordBreak;
            flags |= (a & 0x111) != 0 ? TextFormatFlags.Left : (a & 0x444) != 0 ? TextFormatFlags.Right : TextFormatFlags.HorizontalCenter;
            flags |= (a & 0x7) != 0 ? TextFormatFlags.Top : (a & 0x700) != 0 ? TextFormatFlags.Bottom : TextFormatFlags.VerticalCenter;
            return flags;
        }
    }

    /// <summary>
    /// Caption and text shown as the tool tip of a control.
    /// </summary>
    public class ScreenTip
    {
        public string Caption { get; set; }

        public string Text { get; set; }

        public override string ToString()
        {
            if (string.IsNullOrEmpty(Caption))
            {
                return Text ?? string.Empty;
            }
            return string.IsNullOrEmpty(Text) ? Caption : Caption + Environment.NewLine + Text;
        }
    }

    /// <summary>
    /// A named action. Every control whose CommandName is this name (or whose Command is this
    /// instance) raises Executed when clicked.
    /// </summary>
    public class Command
    {
        private static readonly Dictionary<string, Command> Registered = new Dictionary<string, Command>();

        public Command(string name)
        {
            Name = name;
            lock (Registered)
            {
                Registered[name] = this;
            }
        }

        public string Name { get; private set; }

        public event EventHandler<CommandExecutedEventArgs> Executed;

        internal static Command Find(string name)
        {
            Command command = null;
            if (name != null)
            {
                lock (Registered)
                {
                    Registered.TryGetValue(name, out command);
                }
            }
            return command;
        }

        internal void Execute(object source)
        {
            Executed?.Invoke(source, new CommandExecutedEventArgs());
        }
    }

    public class CommandExecutedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// Scales pixel sizes by the screen's vertical resolution (96 dpi is 1:1).
    /// </summary>
    public static class ContentScale
    {
        private static float _dpi;

        public static int ScaleHeight(int height)
        {
            if (_dpi <= 0)
            {
                try
                {
                    using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                    {
                        _dpi = g.DpiY;
                    }
                }
                catch (Exception)
                {
                    _dpi = 96;
                }
            }
            return (int)Math.Round(height * _dpi / 96f);
        }
    }

    /// <summary>
    /// Holds the library's own licence key.
    /// </summary>
    public static class RibbonLicenser
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>
    /// Whether the process asked to be DPI aware; Mono scales nothing itself, so this is a setting only.
    /// </summary>
    public static class ProcessDpiAwareSettings
    {
        public static bool IsProcessDpiAware { get; set; }
    }

    /// <summary>
    /// Skins the frame of a form; here the form keeps the frame of the window manager.
    /// </summary>
    public class FormFrameSkinner : System.ComponentModel.Component
    {
        public Form Form { get; set; }
    }

    public class DialogBase : Form
    {
    }

    public enum DialogResult
    {
    }
}
