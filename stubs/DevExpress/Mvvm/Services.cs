// Stand-in for DevExpress.Utils.MVVM.Services (DevExpress MVVM on WinForms): the factories of the
// services a view registers for the view models (message boxes, dialogs, file dialogs, the wait form
// of a SplashScreenManager, the documents of a TabbedView). The client's view models fetch these
// services but call none of their members, so each only keeps what it would show its dialogs over.
using System.Windows.Forms;
using DevExpress.Mvvm;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraSplashScreen;

namespace DevExpress.Utils.MVVM.Services
{
    public class MessageBoxService : IMessageBoxService
    {
        public IWin32Window Owner { get; private set; }
        public static MessageBoxService CreateMessageBoxService(IWin32Window owner) => new MessageBoxService { Owner = owner };
    }

    public class DialogService : IDialogService
    {
        public IWin32Window Owner { get; private set; }
        public string Title { get; private set; }
        public static DialogService Create(IWin32Window owner, string title) => new DialogService { Owner = owner, Title = title };
    }

    public class OpenFileDialogService : IOpenFileDialogService
    {
        public static OpenFileDialogService Create() => new OpenFileDialogService();
    }

    public class SaveFileDialogService : ISaveFileDialogService
    {
        public static SaveFileDialogService Create() => new SaveFileDialogService();
    }

    public class SplashScreenService : ISplashScreenService
    {
        public SplashScreenManager Manager { get; private set; }
        public static SplashScreenService Create(SplashScreenManager manager) => new SplashScreenService { Manager = manager };
    }

    public class DocumentManagerService : IDocumentManagerService
    {
        public TabbedView View { get; private set; }
        public static DocumentManagerService Create(TabbedView view) => new DocumentManagerService { View = view };
    }
}
