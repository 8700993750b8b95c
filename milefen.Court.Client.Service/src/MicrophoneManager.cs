/*
 * Holds the current microphones by being a List of Microphone itself. Refresh replaces the whole
 * contents and then raises MicrophoneChnaged once, and the queries read the list directly.
 */
using milefen.Court.Client.Service.Entity;
using System;
using System.Collections.Generic;
 
using System.Linq;

namespace milefen.Court.Client.Service
{
    public class MicrophoneManager : List<Microphone>, IMicrophoneManager
    {
        /// <summary>
        /// Anchored only at the start, so it tests whether a name begins with 1 to 10 Chinese
        /// ideographs, ASCII letters, digits or underscores.
        /// </summary>
        public static string NameRegEx { get { return "^[一-龥A-Za-z0-9_]{1,10}"; }
        }

        public static int MaxLength { get {
                return 10;
            }
        }
        public MicrophoneManager() 
        {
         
        }
        public event EventHandler MicrophoneChnaged;
        public IEnumerable<Microphone> QueryAll()
        {
            return this;
        }

        public IEnumerable<Microphone> GetAvaliavle()
        {
            // A microphone passes if its state is one of the four NoMute states, or if its Name is
            // not null whatever its state.
            return this.Where(
                x => x.State == MicrophoneState.NoMute_NotUse ||
                x.State == MicrophoneState.NoMute_InUse
                || x.State == MicrophoneState.NoMute_InWeakUse
                || x.State == MicrophoneState.NoMute_InWarningUse
                || x.Name != null)
                .AsQueryable();
        }

        public void Refresh(IEnumerable<Microphone> mics)
        {
            this.Clear();
            foreach (var item in mics)
            {
                this.Add(item);
            }
            // The event fires after all items are added, so handlers see the complete new list.
            MicrophoneChnaged?.Invoke(this,EventArgs.Empty);
        }

        /// <summary>
        /// 话筒语种
        /// 
        /// 话筒通道id--语种
        /// </summary>
        public Dictionary<string, string> MicLanguage { get; set; }

        public int ChannelCount { get; set; }
    }
}
