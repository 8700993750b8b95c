using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using DevExpress.XtraRichEdit;
using milefen.Court.Client.Infrastructure.Notify;
using milefen.Court.Client.Office;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Local;
using milefen.Court.Client.Service.State;

// The client's in-process messages (IEventAggregator), with the members their senders and
// handlers use. A message that a handler fills in (CourtTime, GetWordCharacterCount, SpeakMark,
// GetSummaryText) is read by the sender after Notify returns.
namespace milefen.Court.Client.Messages
{
    /// <summary>The host system's reply channel; IsSendTimeSpeak also sends each final sentence.</summary>
    public class AbutmentServiceMessage
    {
        public Action<string> SendReplyMessage { get; set; }
        public bool IsSendTimeSpeak { get; set; }
    }

    public class ChangeCommentImageMessage { }

    public class ClearDocumentMarkMessage { }

    public class CloseFileMessage { }

    /// <summary>The court id is known: queues keyed by it can be registered.</summary>
    public class CourtIdInitMessage
    {
        public string CourtId { get; set; }
    }

    /// <summary>Asks for the hearing's time (CourtTime is called with it) and counters.</summary>
    public class CourtTimeMessage
    {
        public Action<string> CourtTime { get; set; }
        public bool IsCloseClient { get; set; }
        public int TotalKeys { get; set; }
        /// <summary>Minutes of judge speech.</summary>
        public float JudgeTransformTime { get; set; }
        public int TotalWords { get; set; }
        public Tuple<string, string, string> NoteInfo { get; set; }
    }

    public class CurrentWordControlChangedMessage
    {
        public WordControl WordControl { get; set; }
        public RichEditControl RichEditControl { get; set; }
    }

    /// <summary>The hearing is loaded: views read the current trial again.</summary>
    public class DoInitializationMessage { }

    public class ForPersonalityConfigViewMessage
    {
        public HotWordInfo AllHotwords { get; set; }
    }

    public class FuzzySearchMessage { }

    public class GetSummaryTextMessage
    {
        public Action<string> GetSummaryText { get; set; }
    }

    public class GetWordCharacterCountMessage
    {
        /// <summary>Characters of the summary record.</summary>
        public int Count { get; set; }
        /// <summary>Characters of the full transcript.</summary>
        public int FullCount { get; set; }
    }

    public class InsertHotWordMessage
    {
        public string InsertHotWord { get; set; }
    }

    /// <summary>Text to insert at the cursor of the summary record.</summary>
    public class InsertTextMessage
    {
        public string Text { get; set; }
        public bool IsHeader { get; set; }
        public bool IsHotWord { get; set; }
    }

    public class KeyboardHookMessage
    {
        public Keys Key { get; set; }
        public bool Alt { get; set; }
        public bool Ctrl { get; set; }
    }

    /// <summary>Listen back from the live-transcript pane, at an audio position.</summary>
    public class LearningListenBackMassage
    {
        public int Position { get; set; }
    }

    /// <summary>Listen back at the bookmark under the cursor, or at Position.</summary>
    public class ListenBackMessage
    {
        public bool IsWordBookMark { get; set; }
        public int Position { get; set; }
    }

    public class LoadDocumentStyleMessage { }

    public class RefreshDocumentStyleMessage { }

    public class MainWindowLoadMessage { }

    public class MarkMessage { }

    public class MicLanguageMessage
    {
        public Dictionary<string, string> MicLanguage { get; set; }
    }

    /// <summary>A trial that the host system names (case id, court id, session, system key).</summary>
    public class NewTrialObjectMessage
    {
        public string CaseInfoId { get; set; }
        public string CourtId { get; set; }
        public string TrialSessionId { get; set; }
        public string Key { get; set; }
    }

    /// <summary>A notice for the user: Message/Error show a box, WarningShow and Clear show or hide
    /// the warning bar (IsWarningShow). A notice with text only is a message.</summary>
    public class NotificationMessage
    {
        public string Text { get; set; }
        public ProcessingState State { get; set; } = ProcessingState.Message;
        public bool IsWarningShow { get; set; }
    }

    public class OpenFileMessage
    {
        public string FilePath { get; set; }
        public bool IsClear { get; set; }
    }

    public class OpenOrClosedLeftMessage
    {
        public bool IsClosed { get; set; }
    }

    public class OpenTransformFileMessage
    {
        public string FilePath { get; set; }
    }

    public class PatchMessage { }

    public class PatchResultMessage
    {
        public string PatchResultHotWord { get; set; }
    }

    public class PersonalityConfigViewMessage
    {
        public HotWordInfo AllHotwords { get; set; }
    }

    /// <summary>The hearing's audio; IsOpen opens the player.</summary>
    public class PlayAudioMessage
    {
        public string Url { get; set; }
        public int Duration { get; set; }
        public bool IsOpen { get; set; }
    }

    public class SaveAsHtmlMessage
    {
        public string SummarySourcePath { get; set; }
        public string TransformSourcePath { get; set; }
        public string SummaryFilePath { get; set; }
        public string WordSourcePath { get; set; }
        public string PDfFilePath { get; set; }
    }

    /// <summary>Save the open documents; with FilePath, save the summary record as that file too.</summary>
    public class SaveFileMessage
    {
        public string FilePath { get; set; }
    }

    /// <summary>The merged signature image to put into the summary record: as a watermark of
    /// MergeImageHeight, or on the given pages.</summary>
    public class SignMessage
    {
        public string FileName { get; set; }
        public int MergeImageHeight { get; set; }
        public List<int> Pages { get; set; }
    }

    public class SpeakMarkMessage
    {
        public ObservableCollection<object> OpenMarkList { get; set; }
        public int WordPagesCount { get; set; }
    }

    public class StateChangedMessage
    {
        public StateBase State { get; set; }
    }

    public class SummaryNoteAvialableMessage
    {
        public SummaryNoteAvialableMessage(bool isAvialable) { IsAvialable = isAvialable; }
        public bool IsAvialable { get; }
    }

    public class SummaryNoteHasSavedMessage
    {
        public SummaryNoteHasSavedMessage(bool hasSaved) { HasSaved = hasSaved; }
        public bool HasSaved { get; }
    }

    /// <summary>New settings; IsLearning/IsSkilled name the pattern being entered.</summary>
    public class SystemSettingsChangedMessage
    {
        public SystemSettings Message { get; set; }
        public bool IsLearning { get; set; }
        public bool IsSkilled { get; set; }
    }

    public class TransMicMessage
    {
        public Dictionary<string, string> MicLanguage { get; set; }
    }

    /// <summary>Start or stop inserting live speech into the summary record.</summary>
    public class TransformMessage
    {
        public bool IsStart { get; set; }
        public Action<bool> CallBack { get; set; }
    }

    public class TrialMessage
    {
        public TrialInfoObject Parameter { get; set; }
    }

    public class TurnFoePersonalityConfigViewMessage
    {
        public string TurnFoeHotWord { get; set; }
    }

    public class UIAutomationWordRangeMessage
    {
        public int Offset { get; set; }
    }

    /// <summary>Upload the saved notes; DownLoadId names an upload task on the server.</summary>
    public class UploadFileMessage
    {
        public bool IsUpload { get; set; }
        public string DownLoadId { get; set; }
    }

    public class WordLoadFinishMessage { }

    public class WordVisibleChangedMessage
    {
        public bool IsVisible { get; set; }
    }
}
