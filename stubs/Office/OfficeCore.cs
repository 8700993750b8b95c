// Stand-in for Microsoft.Office.Core (office.dll) and Microsoft.Vbe.Interop: the command bars
// (right-click menus) the code reads and extends, MsoEncoding, and the VBA project types. The
// command bars keep their controls in memory; a button's Click runs when Execute() is called, as
// a user's click would. Word here has no VBA, so Document.VBProject refuses access as Word does
// when access to the VBA project is not trusted. No type here is named Application or Shape.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace Microsoft.Office.Core
{
    public enum MsoEncoding { msoEncodingUTF8 = 65001 }
    public enum MsoControlType { msoControlButton = 1 }
    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    [ComImport, Guid("6D5E0002-0000-4000-8000-00000000B001")]
    public interface CommandBars
    {
        CommandBar this[object Index] { get; }
        void ExecuteMso(string idMso);
    }

    [ComImport, Guid("6D5E0002-0000-4000-8000-00000000B002")]
    public interface CommandBar
    {
        string Name { get; }
        CommandBarControls Controls { get; }
        void Reset();
    }

    [ComImport, Guid("6D5E0002-0000-4000-8000-00000000B003")]
    public interface CommandBarControls : IEnumerable
    {
        int Count { get; }
        CommandBarControl this[object Index] { get; }
        CommandBarControl Add([Optional] ref object Type, [Optional] ref object Id, [Optional] ref object Parameter, [Optional] ref object Before, [Optional] ref object Temporary);
    }

    [ComImport, Guid("6D5E0002-0000-4000-8000-00000000B004")]
    public interface CommandBarControl
    {
        string Caption { get; set; }
        bool Enabled { get; set; }
        void Delete([Optional] ref object Temporary);
        void Execute();
    }

    [ComImport, Guid("6D5E0002-0000-4000-8000-00000000B005")]
    public interface CommandBarButton : CommandBarControl
    {
        event _CommandBarButtonEvents_ClickEventHandler Click;
    }

    /// <summary>The application's menus "Text", "Lists" and "Headings", each starting with cut, copy and paste.</summary>
    internal class CommandBarsImpl : CommandBars
    {
        private readonly Dictionary<string, CommandBarImpl> bars = new Dictionary<string, CommandBarImpl>();
        private readonly Action<string> execute;
        internal CommandBarsImpl(Action<string> execute)
        {
            this.execute = execute;
            foreach (var n in new[] { "Text", "Lists", "Headings" }) bars[n] = new CommandBarImpl(n, execute);
        }
        public CommandBar this[object Index] => bars.TryGetValue(Index as string ?? "", out var b) ? b : throw new COMException("no such command bar: " + Index, unchecked((int)0x80070057));
        public void ExecuteMso(string idMso) => execute(idMso);
    }

    internal class CommandBarImpl : CommandBar, CommandBarControls
    {
        private readonly List<ButtonImpl> controls = new List<ButtonImpl>();
        private readonly Action<string> execute;
        internal CommandBarImpl(string name, Action<string> execute) { Name = name; this.execute = execute; Reset(); }
        public string Name { get; }
        public CommandBarControls Controls => this;
        public void Reset()
        {
            controls.Clear();
            foreach (var c in new[] { "剪切(&T)|Cut", "复制(&C)|Copy", "粘贴选项:|Paste" })
                controls.Add(new ButtonImpl(this) { Caption = c.Split('|')[0], BuiltIn = c.Split('|')[1] });
        }
        public int Count => controls.Count;
        // One-based like Office's collections.
        public CommandBarControl this[object Index] => Index is int i ? controls[i - 1] : controls.First(c => c.Caption == (string)Index);
        /// <summary>
        /// Every argument is ignored: the new control is always a button added last, whereas Office
        /// creates the given Type and inserts it before the Before position.
        /// </summary>
        public CommandBarControl Add(ref object Type, ref object Id, ref object Parameter, ref object Before, ref object Temporary)
        {
            var b = new ButtonImpl(this);
            controls.Add(b);
            return b;
        }
        public IEnumerator GetEnumerator() => controls.ToList().GetEnumerator();
        internal void Remove(ButtonImpl b) => controls.Remove(b);
        internal void Run(string id) => execute(id);
    }

    internal class ButtonImpl : CommandBarButton
    {
        private readonly CommandBarImpl bar;
        internal string BuiltIn;
        internal ButtonImpl(CommandBarImpl bar) { this.bar = bar; }
        public string Caption { get; set; } = "";
        public bool Enabled { get; set; } = true;
        public event _CommandBarButtonEvents_ClickEventHandler Click;
        public void Delete(ref object Temporary) => bar.Remove(this);
        public void Execute()
        {
            if (!Enabled) return;
            bool cancel = false;
            Click?.Invoke(this, ref cancel);
            if (!cancel && BuiltIn != null) bar.Run(BuiltIn);
        }
    }
}

namespace Microsoft.Vbe.Interop
{
    public enum vbext_ComponentType { vbext_ct_StdModule = 1 }

    [ComImport, Guid("6D5E0003-0000-4000-8000-00000000C001")]
    public interface VBProject { VBComponents VBComponents { get; } }

    [ComImport, Guid("6D5E0003-0000-4000-8000-00000000C002")]
    public interface VBComponents { VBComponent Add(vbext_ComponentType ComponentType); void Remove(VBComponent VBComponent); }

    [ComImport, Guid("6D5E0003-0000-4000-8000-00000000C003")]
    public interface VBComponent { CodeModule CodeModule { get; } }

    [ComImport, Guid("6D5E0003-0000-4000-8000-00000000C004")]
    public interface CodeModule { void AddFromString(string String); }
}
