/*
 * Defines the shared contact record, which holds a display name and a settable message service,
 * along with a clerk contact that adds nothing to that base.
 */
using System;
using milefen.Court.Client.Service.MQ;

namespace milefen.Court.Client.Domain
{
    /// <summary>
    ///     书记员与其他人之间的交互
    /// </summary>
    public class ClerkContact : ContactBase
    {
        public ClerkContact()
        {
        }
    }

    /// <summary>
    ///     通讯录基础类（法官与法官、法官与辩护人、书记员与法官、书记员与当事人）
    /// </summary>
    public class ContactBase
    {
        private Guid id;

        public ContactBase()
        {
            // Each instance gets a fresh Guid, so two contacts with the same Name still have
            // distinct ids.
            id = Guid.NewGuid();
        }

        public IMessageService MessageService { get; set; }


        /// <summary>
        /// 姓名
        /// </summary>
        public string Name { get; set; }
    }
}
