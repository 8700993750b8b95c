namespace milefen.Court.Client.Service.Entity
{
    /// <summary>
    /// session登录数据实体类
    /// </summary>
    public class MeetLoginInfo
    {
        /// <summary>
        /// 登录用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 登录账号Id
        /// </summary>
        public string UserId { get; set; }

        /// <summary>
        /// 登录密码
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// 庭审Id
        /// </summary>
        public string SessionId { get; set; }

        /// <summary>
        /// 登录错误消息
        /// </summary>
        public string LoginMessage { get; set; }

        /// <summary>
        /// 登录是否成功
        /// </summary>
        public string LoginSuccess { get; set; }
    }
}
