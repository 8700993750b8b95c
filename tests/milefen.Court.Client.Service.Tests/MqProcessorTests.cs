/*
 * Checks that every message processor in the service assembly is covered by a case and behaves as
 * its case says. Each case runs against the broker connection held by the shared
 * MqProcessorService fixture. A case pairs one processor instance with a raw message in
 * single-quote form and the entity it must raise; the theory subscribes, registers the processor
 * on a fresh topic, and publishes through the peer client. The received object is compared with
 * the expected entity by its Newtonsoft JSON text. Processors that override Send then publish that
 * entity and must read it back the same.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using milefen.Court.Client.Service.StateEntity;
using milefen.Court.Client.Service.StateMQ;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace milefen.Court.Client.Service.Tests
{
    /// <summary>One ActiveMQMessageService for every processor case, and a second client that publishes.</summary>
    public sealed class MqProcessorService : IDisposable
    {
        /// <summary>
        /// Opened once in the constructor and closed in Dispose; every test in the class registers
        /// its processors on this one connection.
        /// </summary>
        public readonly ActiveMQMessageService Service = new ActiveMQMessageService();
        public readonly MqPeer Peer;

        public MqProcessorService()
        {
            Service.Open(MqBroker.Url);
            // The peer is created after the service is open, and Dispose releases the two in the
            // reverse order.
            Peer = new MqPeer();
        }

        public void Dispose()
        {
            Peer.Dispose();
            Service.Close();
        }
    }

    /// <summary>
    /// Classes in the same named xUnit collection never run in parallel, so the broker tests take
    /// turns on the connection.
    /// </summary>
    [Collection("broker")]
    public class MqProcessorTests : IClassFixture<MqProcessorService>
    {
        private readonly MqProcessorService mq;

        public MqProcessorTests(MqProcessorService mq) { this.mq = mq; }

        /// <summary>
        /// One test row: delegates built around a typed processor, so the theory can drive
        /// processors of any entity type through object.
        /// </summary>
        private class Case
        {
            /// <summary>
            /// Binds the processor to the topic on the service it is given; the theory calls it
            /// only after Listen is wired.
            /// </summary>
            public Action<ActiveMQMessageService, string> Register;
            /// <summary>
            /// Attaches a handler to the processor's MessageRecieved event that passes each raised
            /// entity to the collecting action.
            /// </summary>
            public Action<Action<object>> Listen;
            /// <summary>
            /// Null when the processor inherits Send from the base class, and then the read-back
            /// half of the theory is skipped.
            /// </summary>
            public Action Send;
            public string Incoming;
            /// <summary>
            /// Kept as object and serialized as a whole, so a default left unset here must also be
            /// left at its default by the processor.
            /// </summary>
            public object Expected;
            /// <summary>
            /// Optional extra assertion for details the JSON comparison cannot show, such as the
            /// order of a list.
            /// </summary>
            public Action<object> Check;
        }

        /// <summary>A processor, a message of its type (single quotes for double), the entity it must raise.</summary>
        private static Case C<T>(MessageProcesserBase<T> p, string incoming, T expected, Action<T> check = null)
        {
            // GetMethod returns the most derived public Send, so its DeclaringType is the generic
            // base only when the concrete processor does not override it.
            bool sends = p.GetType().GetMethod("Send").DeclaringType != typeof(MessageProcesserBase<T>);
            return new Case
            {
                Register = (s, topic) => s.RegisterProcesser<T>(topic, p),
                Listen = add => p.MessageRecieved += (o, e) => add(e.Data),
                Send = sends ? () => p.Send(expected) : (Action)null,
                Incoming = incoming.Replace('\'', '"'),
                Expected = expected,
                Check = check == null ? (Action<object>)null : o => check((T)o)
            };
        }

        /// <summary>
        /// Envelope with messageType and messageMap in single quotes; C later turns every single
        /// quote into a double quote, so no value may itself hold an apostrophe.
        /// </summary>
        private static string M(string type, string map) => "{'messageType':'" + type + "','messageMap':" + map + "}";

        /// <summary>
        /// Must stay above Cases: static field initializers run in text order, and Cases would
        /// otherwise capture a null Trial.
        /// </summary>
        private static readonly TrialInfoObject Trial = new TrialInfoObject { CaseInfoId = "ci1", CaseNo = "(2024)京0105民初1号", CaseNums = 2, TrialSessionId = "s9", KtxxId = "k3" };

        /// <summary>
        /// Exactly one entry per concrete processor, since EveryProcessorHasACase compares this
        /// count with the assembly's; the keys also name the theory rows.
        /// </summary>
        private static readonly Dictionary<string, Case> Cases = new Dictionary<string, Case>
        {
            ["AudioEnergy"] = C(new AudioEnergyMessageProcessor(), M("VoiceEnergy", "{'courtId':'C1','lineId':'L2','energy':37}"),
                new AudioEnergyMessage { CoutId = "C1", MicroId = "L2", Energy = 37 }),
            ["AudioPos"] = C(new AudioPosMessageProcesser(), M("AudioPosMessage", "{'AudioPosition':4200}"), new AudioPosMessage { AudioPosition = 4200 }),
            ["BeginSign"] = C(new BeginSignMessageProcesser(), M("BeginSign", "{'NoticeMessage':'请签字','SignName':'张三','SignRole':'原告','IsTouch':true}"),
                new BeginSignMessage { NoticeMessage = "请签字", SignName = "张三", SignRole = "原告", IsTouch = true }),
            ["Broadcast"] = C(new BroadcastMessageProcessor(), M(" BroadcastMessage", "{'BroadcastText':'休庭十分钟','IsStopBroadcast':true}"),
                new BroadcastMessage { BroadcastText = "休庭十分钟", IsStopBroadcast = true }),
            ["Case"] = C(new CaseMessageProcesser(), M("VoiceAwakenOnebest", "{'page':3,'type':'filevo','filevo':[{'id':7,'eleType':'pdf','parentId':1,'jzid':9," +
                    "'fileName':'起诉状.pdf','wjxh':'W1','tsPdfPics':[{'id':71,'jzid':9,'picName':'p2','picUrl':'u2','mc':'起诉状','pageNum':1},{'id':70,'jzid':9,'picName':'p1','picUrl':'u1','mc':'起诉状','pageNum':0}]," +
                    "'wavUrl':'w','mp4Url':'m','fileUrl':'f'}]}"),
                new PageCaseMessage { ToPage = 3, listCase = new List<CaseMessage> { new CaseMessage { Id = 7, EleType = "pdf", ParentId = 1, Jzid = 9, FileName = "起诉状.pdf", FileId = "W1", WavUrl = "w", Mp4Url = "m", VideoUrl = "f",
                    TsPdfPicsList = JArray.Parse("[{'id':70,'jzid':9,'picName':'p1','picUrl':'u1','mc':'起诉状','pageNum':0},{'id':71,'jzid':9,'picName':'p2','picUrl':'u2','mc':'起诉状','pageNum':1}]").Select(t => new TsPdfPic(t)).ToList() } } },
                m => Assert.Equal(new[] { "1:u1", "2:u2" }, m.listCase[0].TsPdfPicsList.Select(p => p.CurrentPageNum + ":" + p.picUrl))),
            ["CodexRetrieve"] = C(new CodexRetrieveMessageProcessor(), M("CodexRetrieveMessage", "{'CodeName':'民法典','CodeText':'第一条','Enlarge':true}"),
                new CodexRetrieveMessage { CodeName = "民法典", CodeText = "第一条", Enlarge = true }),
            ["Comment"] = C(new CommentMessageProcesser(), M("CommentMessage", Comment), CommentEntity()),
            ["CommentReturn"] = C(new CommentReturnMessageProcesser(), M("CommentReturnMessage", Comment), CommentEntity()),
            ["ControlCourt"] = C(new ControlCourtMessageProcesser(), M("ControlCourtSuspend", "{'caseNo':'(2024)民初1号','courtId':'C1'}"),
                new ControlCourtMessage { CourtType = ControlCourtType.Suspend, CaseNo = "(2024)民初1号", CourtId = "C1" }),
            ["ControlDisplayPlantform"] = C(new ControlDisplayPlantformProcesser(), M("DisplayPlantformShow", DisplayShow),
                new ControlDisplayPlantformMessage { BackgroundPicture = "bg.png", FontColor = "#fff", FontFamily = "宋体", FontSize = "24", OpenView = 1, LanguageType = "cn", ClearType = 2, Type = 3 }),
            ["Control"] = C(new ControlMessageProcessor(), M("Control", "{'ControlContent':2,'SystemDescription':'庭审系统'}"),
                new ControlMessage { ControlContent = ControlType.ClientClosed, SystemDescription = "庭审系统" }),
            ["CourtState"] = C(new CourtStateMessageProcessor(), M("CourtState", "{'Status':2,'CaseinfoId':'ci1','CourtTime':'01:02:03','CourtStateDescription':'休庭','TrialNum':2,'CaseName':'民初1号','LastAudioSize':1024}"),
                new CourtStateMessage { Status = CourtState.Paused, CaseinfoId = "ci1", CourtTime = "01:02:03", CourtStateDescription = "休庭", TrialNum = 2, CaseName = "民初1号", LastAudioSize = 1024 }),
            ["DeleteSignature"] = C(new DeleteSignatureMessageProcesser(), M("BroSignDelete", "{'topicId':'T1'}"), new DeleteSignatureMessage { TopicId = "T1" }),
            ["DrawOrHand"] = C(new DrawOrHandMessageProcessor(), M("DrawOrHandMessage", "{'DrawType':1,'IsOpen':true}"), new DrawOrHandMessage { DrawType = (DrawType)1, IsOpen = true }),
            ["DrawTrail"] = C(new DrawTrailMessageProcessor(), M("DrawTrailMessage", "{'Page':2,'DrawTrail':'M0 0L5 5'}"), new DrawTrailMessage { Page = 2, DrawTrail = "M0 0L5 5" }),
            ["Evidence"] = C(new EvidenceMessageProcessor(), M("Evidence", "{'Message':true}"), new EvidenceMessage { Message = true }),
            ["ForceUserDownline"] = C(new ForceUserDownlineMessageProcessor(), M("ForceUserDownline", "{'ip':'127.0.0.1','token':'tk','userName':'李四'}"),
                new ForceUserDownlineMessage { IP = "127.0.0.1", Token = "tk", UserName = "李四" }),
            ["FormLocationChange"] = C(new FormLocationChangeMessageProcessor(), M("FormLocationChangeMessage", "{'IsLocationChange':true}"), new FormLocationChangeMessage { IsLocationChange = true }),
            ["FullLinkMonitor"] = C(new FullLinkMonitorMessageProcessor(), "{'content':{'monitorSwitch':true,'monitorUrl':'http://127.0.0.1:9/m'}}",
                new FullLinkMonitorMessage { MonitorSwitch = true, MonitorUrl = "http://127.0.0.1:9/m" }),
            ["HandWriting"] = C(new HandWritingMessageProcessor(), M("HandWritingMessage", "{'PicString':'aGk=','PageNum':4,'GuId':'g1','IsJuror':true}"),
                new HandWritingMessage { PicString = "aGk=", PageNum = 4, GuId = "g1", IsJuror = true }),
            ["HotWords"] = C(new HotWordsMessageProcessor(), M("HotWordsMessage", "{'HotWords':['原告','被告']}"), new HotWordsMessage { HotWords = new List<string> { "原告", "被告" } }),
            ["InsertContent"] = C(new InsertContentMessageProcessor(), M("InsertContentMessage", "{'Text':'审判长：','IsHeader':true}"), new InsertContentMessage { Text = "审判长：", IsHeader = true }),
            ["Juge"] = C(new JugeMessageProcessor(), M("JugeMessage", "{'content':'请肃静','from':'审判长'}"),
                new JugeMessage { Fields = new Dictionary<string, JToken> { ["content"] = "请肃静", ["from"] = "审判长" } }),
            ["Legal"] = C(new LegalMessageProcessor(), M("LegalArticle", "{'legal':'民法典','articleID':'a1','legalArticleVo':[{'gid':'g1','pdate':'2021-01-01','articleID':'a1','fdate':'','name':'第一条','content':'为了保护','twsyVoList':[{'twsy_content':'释义','twsy_id':'t1','twsy_title':'题','twsy_author':'作者','twsy_comefrom':'出处'}]}]}"),
                new LegalMessage { LegalName = "民法典", ArticleId = "a1", LegalArticleList = new List<LegalArticle> { new LegalArticle { GId = "g1", Pdate = "2021-01-01", ArticleID = "a1", Fdate = "", Name = "第一条", Content = "为了保护",
                    LegalInterpretationList = new List<LegalInterpretation> { new LegalInterpretation { Content = "释义", Id = "t1", Title = "题", Author = "作者", Comefrom = "出处" } } } } }),
            ["LiteratureDisplayBoardChoice"] = C(new LiteratureDisplayBoardChoiceMessageProcesser(), M("DisplayPlantformChoice", "{'Jzid':5,'Page':2}"), new LiteratureDisplayBoardChoiceMessage { Jzid = 5, Page = 2 }),
            ["LiteratureDisplayBoardShow"] = C(new LiteratureDisplayBoardShowMessageProcesser(), M("DisplayPlantformShow", DisplayShow),
                new LiteratureDisplayBoardShowMessage { FontColor = "#fff", FontFamily = "宋体", FontSize = "24", OpenView = 1, LanguageType = "cn", ClearType = 2, Type = 3 }),
            ["LiteratureDisplayBoardTopicChange"] = C(new LiteratureDisplayBoardTopicChangeMessageProcesser(), M("DisplayPlantformTopicId", "{'MeetingId':'m1','TopicId':'t1'}"),
                new LiteratureDisplayBoardTopicChangeMessage { MeetingId = "m1", TopicId = "t1" }),
            ["LiteratureDisplayBoardVoice"] = C(new LiteratureDisplayBoardVoiceMessageProcesser(), M("DisplayPlantformVioce", "{'OpenVoice':1}"), new LiteratureDisplayBoardVoiceMessage { OpenVoice = 1 }),
            ["LoginRequest"] = C(new LoginRequestMessageProcessor(), M("LoginRequest", "{'userId':'u1','localUrl':'http://127.0.0.1:8/'}"), new LoginRequestMessage { UserId = "u1", LocalUrl = "http://127.0.0.1:8/" }),
            ["MarkPos"] = C(new MarkPosMessageProcesser(), M("MarkPosMessage", "{'MarkPosition':12,'OpType':1}"), new MarkPosMessage { MarkPosition = 12, OpType = 1 }),
            ["MarkSpeak"] = C(new MarkSpeakMessageProcesser(), M("OpeningMark", "{'beginTime':1200,'endTime':3450,'markNumber':'3'}"), new MarkSpeakMessage { BeginTime = 12, EndTime = 34, Mark = "3" }),
            ["MeetingUserinfo"] = C(new MeetingUserinfoMessageProcesser(), M("MeetingUserLoginOut", "{}"), new MeetingUserinfoMessage()),
            ["MicChange"] = C(new MicChangeMessageProcesser(), M("MicChangeMessage", "{'Resend':'1'}"), new MicChangeMessage { Resend = "1" }),
            ["MicStateChange"] = C(new MicStateChangeMessageProcessor(), M("MicStateChangeMessage", "{'MicrophoneState':3,'MicrophoneId':'M1'}"),
                new MicStateChangeMessage { MicrophoneState = MicrophoneState.Mute_InUse, MicrophoneId = "M1" }),
            ["MicrophoneChanged"] = C(new MicrophoneChangedMessageProcessor(), M("MicrophoneChangedMessage", "[{'micId':'m1','micName':'审判长','micType':1},{'micId':'m2','micName':'原告','micType':0}]"),
                (IList<Microphone>)new List<Microphone> { new Microphone { MicId = "m1", Name = "审判长", Type = 1 }, new Microphone { MicId = "m2", Name = "原告" } }),
            ["NoteRequest"] = C(new NoteRequestMessageProcessor(), M("NoteRequest", "'{\\'clientTag\\':\\'c1\\'}'"), new RequestNoteInfo { ClientTag = "c1" }),
            ["NoteReturn"] = C(new NoteReturnMessageProcessor(), M("NoteReturn", "'{\\'noteText\\':\\'全文\\',\\'clientTag\\':\\'c1\\'}'"), new NoteInfo { NoteText = "全文", ClientTag = "c1" }),
            ["NotifyJoinMeeting"] = C(new NotifyJoinMeetingMessageProcesser(), M("MeetingLoginIn", "{}"), new NotifyJoinMeetingMessage()),
            ["RefreshList"] = C(new RefreshListMessageProcesser(), M("Communication", "{'CommunicationContent':'ci1','type':2,'ServiceURL':'http://127.0.0.1:7/'}"),
                new RefreshListMessage { CommunicationContent = "ci1", Type = 2, ServiceURL = "http://127.0.0.1:7/" }),
            ["ShareTrail"] = C(new ShareTrailMessageProcesser(), M("ShareTrails", "{'UserId':'u1','Type':true,'IsCompere':true,'GoToPage':3}"),
                new ShareTrailMessage { UserId = "u1", Type = true, IsCompere = true, GoToPage = 3 }),
            ["ShowAudioPlayer"] = C(new ShowAudioPlayerMessageProcesser(), M("ShowAudioPlayerMessage", "{'IsAudioVisible':true,'AudioUrl':'a.wav','AudioSize':99}"),
                new ShowAudioPlayerMessage { IsAudioVisible = true, AudioUrl = "a.wav", AudioSize = 99 }),
            ["ShowForm"] = C(new ShowFormMessageProcesser(), M("ShowFormMessage", "{'IsMicSet':true,'IsHotWords':false}"), new ShowFormMessage { IsMicSet = true }),
            ["SignImage"] = C(new SignImageMessageProcesser(), M("SignImage", "{'ImageStream':'iVBORw0KGgo='}"), new SignImageMessage { ImageStream = "iVBORw0KGgo=" }),
            ["Signature"] = C(new SignatureMessageProcesser(), M("BroSignSend", "{'topicId':'t1','meetingId':'m1','courtId':'C1','sendUserIds':'u1,u2'}"),
                new SignatureMessage { TopicId = "t1", MeetingId = "m1", CourtId = "C1", SendUserIds = new List<string> { "u1", "u2" } }),
            ["SoundCardWebSocketClose"] = C(new SoundCardWebSocketCloseMessageProcesser(), M("SoundCardWebSocketClose", "{}"), new SoundCardWebSocketCloseMessage()),
            ["Speak"] = C(new SpeakMessageProcessor(), M("VoiceOnebest", "{'beginTime':1234,'endTime':5678,'courtId':'C1','lineId':'L1','micName':'审判长','text':'现在开庭','pgs':0,'uk':'u1'}"),
                new SpeakMessage { BeginTime = 12, EndTime = 56, CoutId = "C1", MicroId = "L1", Text = "现在开庭", Pgs = 0, MicroName = "审判长", Uk = "u1" }),
            ["StartVote"] = C(new StartVoteMessageProcesser(), M("VotingOperation", "{'type':'0','topicId':'t1','userId':'u1','voteOptions':[{'optionId':'1','content':'同意'}]}"),
                new StartVotingMessage { Type = "0", TopicId = "t1", UserId = "u1", VoteOptions = new List<VoteOption> { new VoteOption(JObject.Parse("{'optionId':'1','content':'同意'}")) } }),
            ["SycShareScreen"] = C(new SycShareScreenMessageProcesser(), M("SycShareScreen", "{'userName':'王五','userId':'u1','courtId':'C1','type':'1'}"),
                new SycShareScreenMessage { UserName = "王五", UserId = "u1", CourtId = "C1", Type = "1" }),
            ["TransformStatus"] = C(new TransformStatusMessageProcessor(), M("transformState", "{'isOpen':true}"), true),
            ["Transformer"] = C(new TransformerMessageProcessor(), M("Transformer", "{'TransformerContent':'转写','Title':'笔录'}"), new TransformerMessage { TransformerContent = "转写", Title = "笔录" }),
            ["TrialScreenConfig"] = C(new TrialScreenConfigMessageProcesser(), M("TrialScreenConfig", "{'courtId':'C1','sceneId':'s1','trialSreenUrl':'http://127.0.0.1:6/'}"),
                new TrialScreenConfigMessage { CourtId = "C1", SceneId = "s1", TrialSreenUrl = "http://127.0.0.1:6/" }),
            ["UploadTransform"] = C(new UploadTransformMessageProcessor(), M("UploadTransformMessage", "{'TrialInfo':" + JsonConvert.SerializeObject(Trial).Replace('"', '\'') + "}"),
                new UploadTransformMessage { TrialInfo = Trial }),
            ["VolumeNumCase"] = C(new VolumeNumCaseMessageProcesser(), M("VolumePage", "{'page':4,'caseID':'ci1'}"), new VolumeNumCaseMessage { Page = 4, CaseID = "ci1" }),
            ["UpdateTopicInfo"] = C(new UpdateTopicInfoMessageProcesser(), M("SyncTopicInfo", Topic), new UpdateTopicInfoMessage { TopicId = "t1", CourtId = "C1", MeetingId = "m1", OptType = "2" }),
            ["UpdateTopicId"] = C(new UpdateTopicIdMessageProcesser(), M("SyncTopicStatus", Topic), new UpdateTopicIdMessage { TopicId = "t1", CourtId = "C1", MeetingId = "m1", OptType = "2" }),
            ["MeetingGoOn"] = C(new MeetingGoOnMessageProcesser(), M("SyncMeetingGoOn", "{'courtId':'C1','meetingId':'m1'}"), new MeetingGoOnMessage { CourtId = "C1", MeetingId = "m1", State = 1 }),
            ["UpdateMeetInfo"] = C(new UpdateMeetInfoMessageProcesser(), M("SyncMeetingEnd", "{'courtId':'C1','meetingId':'m1','state':'1'}"), new UpdateMeetInfoMessage { CourtId = "C1", MeetingId = "m1", State = 2 }),
            ["UpdateTransform"] = C(new UpdateTransformMessageProcesser(), M("SyncRecord", "{'topicId':'t1','courtId':'C1'}"), new UpdateTransformMessage { TopicId = "t1", CourtId = "C1" }),
        };

        private const string Comment = "{'StartPara':1,'EndPara':2,'StartFont':3,'EndFont':4,'CommmentLength':5,'CommentPerson':'书记员','CommentContent':'请核对','IsDeleted':false,'IsModified':true,'LastContent':'旧'}";
        /// <summary>
        /// State in the expected MeetingGoOn and UpdateMeetInfo entities is not read from these
        /// maps; MeetingGoOn's map holds no state at all.
        /// </summary>
        private const string DisplayShow = "{'BackgroundPicture':'bg.png','FontColor':'#fff','FontFamily':'宋体','FontSize':'24','OpenView':1,'LanguageType':'cn','ClearType':2,'Type':3}";
        private const string Topic = "{'topicId':'t1','courtId':'C1','meetingId':'m1','optType':'2'}";

        private static CommentMessage CommentEntity() => new CommentMessage { StartPara = 1, EndPara = 2, StartFont = 3, EndFont = 4, CommmentLength = 5, CommentPerson = "书记员", CommentContent = "请核对", IsModified = true, LastContent = "旧" };

        /// <summary>
        /// One theory row per case key, in the order the dictionary yields them.
        /// </summary>
        public static IEnumerable<object[]> Names => Cases.Keys.Select(k => new object[] { k });

        [Fact]
        public void EveryProcessorHasACase()
        {
            // Counts concrete, closed processor types in the service assembly; a new processor
            // fails here until both the 58 and the dictionary are updated.
            var processors = typeof(MessageProcesserBase).Assembly.GetTypes().Count(t => !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(MessageProcesserBase).IsAssignableFrom(t));
            Assert.Equal(58, processors);
            Assert.Equal(processors, Cases.Count);
        }

        /// <summary>
        /// A message of the processor's type published on its topic raises MessageRecieved with the entity
        /// filled from it (one of another type before it is passed over); what its Send publishes comes back
        /// the same through its own listener.
        /// </summary>
        [Theory]
        [MemberData(nameof(Names))]
        public void ProcessorReadsItsMessageAndWhatItSends(string name)
        {
            var c = Cases[name];
            // A GUID-suffixed topic per run, so messages left on the broker by earlier runs or
            // other cases never reach this processor.
            var topic = "MqCase" + name + Guid.NewGuid().ToString("N");
            var got = new BlockingCollection<object>();
            // Listening is wired before registering, so nothing raised between the two can be
            // lost.
            c.Listen(got.Add);
            c.Register(mq.Service, topic);
            // Serialized once and used for both comparisons, so raised and read-back entities must
            // match field for field.
            var expected = JsonConvert.SerializeObject(c.Expected);

            // Published first on purpose: were this foreign type raised, it would be taken first
            // below and fail the comparison.
            mq.Peer.Publish(topic, "{\"messageType\":\"OtherMessage\",\"messageMap\":{\"page\":1}}");
            mq.Peer.Publish(topic, c.Incoming);
            // Waits up to 10 s for the first raised object.
            Assert.True(got.TryTake(out var received, 10000), "nothing raised");
            Assert.Equal(expected, JsonConvert.SerializeObject(received));
            c.Check?.Invoke(received);

            if (c.Send == null) return;
            // The processor publishes the expected entity itself; what reaches the same listener
            // must serialize to the same text.
            c.Send();
            Assert.True(got.TryTake(out var back, 10000), "its Send was not read back");
            Assert.Equal(expected, JsonConvert.SerializeObject(back));
        }

        /// <summary>A case message whose page holds an empty string is raised with page -1, not dropped.</summary>
        [Fact]
        public void CaseMessageWithAnEmptyPageGoesToPageMinusOne()
        {
            // A fresh processor rather than the one in Cases, so its handler and topic are
            // separate from the theory row's.
            var p = new CaseMessageProcesser();
            var topic = "MqCasePage" + Guid.NewGuid().ToString("N");
            var got = new BlockingCollection<PageCaseMessage>();
            p.MessageRecieved += (o, e) => got.Add(e.Data);
            mq.Service.RegisterProcesser<PageCaseMessage>(topic, p);

            // The quote swap is applied here by hand, since this message does not go through C.
            mq.Peer.Publish(topic, M("VoiceAwakenOnebest", "{'page':'','type':'filevo','filevo':[]}").Replace('\'', '"'));
            Assert.True(got.TryTake(out var received, 10000), "nothing raised");
            Assert.Equal(-1, received.ToPage);
        }

        /// <summary>The microphone-change processor reads a list of microphone objects.</summary>
        [Fact]
        public void MicChangeParsesAListOfMicrophoneObjects()
        {
            // TryParse is called directly on a parsed array, without the broker, and must report
            // success.
            Assert.True(new MicChangeMessageProcesser().TryParse(JArray.Parse("[{'micId':'m1','micName':'审判长','micType':1}]"), out var mics));
            // Compared as one tuple so a single assertion checks id, name and type of the only
            // microphone.
            Assert.Equal(("m1", "审判长", 1), (mics.Single().MicId, mics.Single().Name, mics.Single().Type));
        }
    }
}
