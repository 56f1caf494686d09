/*
 * Lists the string codes a result can be checked against, each paired with a name and most with a
 * note on its meaning.
 */
namespace Soduko.Const
{
    public class ErrorCode
    {
        public const string code_success = "success";               //请求成功
        public const string code_tokenexpire = "tokenexpire";       //授权失效
        public const string code_signisinvalid = "signisinvalid";   //签名错误
        public const string code_tokenisnull = "tokenisnull";       //授权为空
        public const string amount_error = "amount_error";//兑换金币错误
        public const string timestampisinvalid = "timestampisinvalid";//时间戳无效
        public const string phonenumberisexist = "phonenumberisexist";
        public const string authcode_getbusy = "authcode_getbusy";
        /// <summary>
        /// Values need not match their names: this one drops the code_ prefix while
        /// code_channel_bind_already keeps it, so compare against the constant rather than a
        /// retyped name.
        /// </summary>
        public const string code_usererror = "usererror";               //用户不存在
        public const string phonenumberismiss = "phonenumberismiss";
        public const string had_handle = "had_handle";               //已处理
        public const string code_channel_bind_already = "code_channel_bind_already";     //渠道已经绑定手机号
        public const string code_channel_account_bind_already = "code_channel_account_bind_already";     //渠道已账户已经绑定手机号

    }
}
