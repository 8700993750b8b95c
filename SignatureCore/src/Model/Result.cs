namespace SignatureCore.Model
{
    /// <summary>
    /// 返回结果
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class Result<T>
    {
        /// <summary>
        /// 构造器，供对象初始化器使用
        /// </summary>
        public Result()
        {
        }

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="code"></param>
        /// <param name="msg"></param>
        /// <param name="model"></param>
        public Result(int code, string msg = "", T model = default(T))
        {
            // Only 400 and 200 are documented codes; any other int is stored as given. Omitted msg
            // is the empty string and omitted model is default(T), so reference types get null.
            ResultCode = code;
            ErrorMessage = msg;
            Data = model;
        }

        /// <summary>
        /// 结果码
        /// 400:错误；200:正确
        /// </summary>
        public int ResultCode { get; set; }

        /// <summary>
        /// 消息
        /// </summary>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// 返回结果
        /// </summary>
        public T Data { get; set; }
    }
}
