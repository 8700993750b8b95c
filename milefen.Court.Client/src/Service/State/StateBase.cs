using System.ComponentModel;
using milefen.Court.Client.Service.Entity;

namespace milefen.Court.Client.Service.State
{
    /// <summary>
    /// The hearing's state and what it allows. Start, Pause and Close give the next state (the
    /// same one when the step is not allowed). The static flags are shared by the whole client.
    /// Idle: no hearing loaded yet. Ready: loaded, not opened. Sleep: loaded, continuing a
    /// hearing begun before (standby). Started, Paused, Closed.
    /// </summary>
    public abstract class StateBase
    {
        private static bool isTransforming;

        /// <summary>Raised with the name of a static flag that changed (IsTransforming).</summary>
        public static event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Live speech is being inserted into the summary record.</summary>
        public static bool IsTransforming
        {
            get { return isTransforming; }
            set
            {
                if (isTransforming == value) return;
                isTransforming = value;
                PropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(IsTransforming)));
            }
        }

        /// <summary>The transcript is projected to the big screen.</summary>
        public static bool IsProjectionScreen { get; set; }

        /// <summary>ReqType of the court-state reply to the host: 0 when the host asked for the step, 1 after.</summary>
        public static int MessageType { get; set; }

        public abstract CourtState Status { get; }
        public abstract string Description { get; }

        public virtual bool CanStart => false;
        public virtual bool CanPause => false;
        public virtual bool CanClose => false;
        public virtual bool CanImport => false;
        public virtual bool CanTransform => false;
        public virtual bool CanMark => false;
        public virtual bool CanListenBack => false;
        public virtual bool CanIncreaseDuration => false;

        public StateBase Start() => CanStart ? new StartedState() : this;
        public StateBase Pause() => CanPause ? new PausedState() : this;
        public StateBase Close() => CanClose ? new ClosedState() : this;

        /// <summary>The state of a hearing just loaded: Sleep when it continues one begun before.</summary>
        public StateBase Load(bool isContinued) => Status == CourtState.Idle ? (isContinued ? (StateBase)new SleepState() : new ReadyState()) : this;
    }

    public class IdleState : StateBase
    {
        public override CourtState Status => CourtState.Idle;
        public override string Description => "未加载庭审";
    }

    public class ReadyState : StateBase
    {
        public override CourtState Status => CourtState.Ready;
        public override string Description => "未开庭";
        public override bool CanStart => true;
        public override bool CanImport => true;
    }

    public class SleepState : StateBase
    {
        public override CourtState Status => CourtState.Sleep;
        public override string Description => "待机";
        public override bool CanStart => true;
        public override bool CanPause => true;
        public override bool CanImport => true;
    }

    public class StartedState : StateBase
    {
        public override CourtState Status => CourtState.Started;
        public override string Description => "开庭中";
        public override bool CanPause => true;
        public override bool CanClose => true;
        public override bool CanImport => true;
        public override bool CanTransform => true;
        public override bool CanMark => true;
        public override bool CanListenBack => true;
        public override bool CanIncreaseDuration => true;
    }

    public class PausedState : StateBase
    {
        public override CourtState Status => CourtState.Paused;
        public override string Description => "休庭中";
        public override bool CanStart => true;
        public override bool CanClose => true;
        public override bool CanImport => true;
        public override bool CanMark => true;
        public override bool CanListenBack => true;
    }

    public class ClosedState : StateBase
    {
        public override CourtState Status => CourtState.Closed;
        public override string Description => "已闭庭";
        public override bool CanListenBack => true;
    }
}
