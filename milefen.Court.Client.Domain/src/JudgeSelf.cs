/*
 * Models a judge's own view, exposing the other judges, witnesses and defence contacts of the
 * panel as read-only sequences of contacts.
 */
using System.Collections.Generic;

namespace milefen.Court.Client.Domain
{
    public class JudgeSelf : SelfBase
    {
        /// <summary>
        ///     合议庭中其他法官
        /// </summary>
        public IEnumerable<ContactBase> JudgeGroup { get; }

        /// <summary>
        ///     合议庭中证人
        /// </summary>
        public IEnumerable<ContactBase> WitnessGroup { get; }

        /// <summary>
        ///     合议庭中辩护人
        /// </summary>
        public IEnumerable<ContactBase> ScreenGroup { get; }

        /// <summary>
        /// The constructor assigns none of the three groups, so each reads as null after
        /// construction.
        /// </summary>
        public JudgeSelf()
        {
        }
    }
}
