/*
 * Drives a hardware key through native calls to export its certificate as a string, or to sign
 * text and return the signature in Base64. Each public method runs the same chain of load,
 * connect, PIN login, open container, the action, disconnect and free. Private wrappers each make
 * one HWPDFSignatureApi call, turn a non-success code into the library's error text, and log
 * exceptions as ErrorCode results. A local held counter records how far setup got, so finally can
 * undo connect and load after a partial run. Nothing is kept between calls; both operations load
 * and free the module themselves.
 */
using PrinoTro.HWApi;
using PrinoTro.Log;
using SignatureCore.Enum;
using SignatureCore.Model;
using System;
using System.Text;

namespace PrinoTro
{
    /// <summary>
    /// Wraps the hardware key calls; each public operation runs the whole load, connect, login,
    /// open, act, disconnect, free sequence on its own.
    /// </summary>
    public class HWGMSignApi
    {
        /// <summary>
        /// 获取证书信息Base64
        /// 打开容器--》导出证书
        /// </summary>
        /// <returns></returns>
        public static Result<string> GetCertInfoBase64()
        {
            // Only returned when an exception is caught; every other path returns from inside the
            // try.
            Result<string> model = new Result<string>((int)EnumConst.ErrorCode, "", string.Empty);
            // What is still held (1 loaded, 2 connected) is released in finally when a step fails.
            int held = 0;
            // A return inside this try still runs finally before the caller gets the result, so
            // every early failure return below also releases whatever held says is open.
            try
            {
                // If loading fails, held is still 0, so finally releases nothing and the result
                // carries the native code behind the load prefix.
                var result = HWLoad();
                // Each step depends on the previous one, so the first failure returns at once with
                // a step-specific message prefix.
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "加载核心模块失败：" + result.ErrorMessage, string.Empty);
                }
                // Set only after load succeeds, so finally frees the module only when it was
                // actually loaded.
                held = 1;

                // If connecting fails, held stays 1 and finally calls HWFree without a disconnect.
                result = HWConnectChipstDev();
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "连接设备失败：" + result.ErrorMessage, string.Empty);
                }
                // From here on, a failed login, container open or export leaves held at 2, so
                // finally disconnects and then frees; the results of those cleanup calls are
                // ignored.
                held = 2;

                // For example, a rejected PIN returns the native code under the login prefix, and
                // finally still disconnects and frees the module.
                result = HWVerifyPIN();
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "登录Ukey失败：" + result.ErrorMessage, string.Empty);
                }

                result = HWOpenContainer();
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "打开容器失败：" + result.ErrorMessage, string.Empty);
                }

                // The export result is kept in certResult so it can be returned after teardown has
                // finished.
                var certResult = HWGetCertStream();
                if (certResult.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(certResult.ResultCode, "导出证书失败：" + certResult.ErrorMessage, string.Empty);
                }

                // held drops to 1 whatever disconnect returns, so finally never retries the
                // disconnect but still frees the module.
                result = HWDisconnectChipsetDev();
                held = 1;
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "断开设备连接失败：" + result.ErrorMessage, string.Empty);
                }

                // held drops to 0 before the result is checked, so a failed free is reported but
                // not attempted again in finally.
                result = HWFree();
                held = 0;
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "释放核心模块失败：" + result.ErrorMessage, string.Empty);
                }

                // The certificate is returned only after disconnect and free both succeed; a
                // failure there discards it.
                return certResult;
            }
            catch (Exception ex)
            {
                // The exception is logged with the class name and its message becomes the
                // ErrorCode result; finally then releases what held says is still open before
                // model is returned.
                LogHelper.Error(typeof(HWGMSignApi).FullName, "获取证书信息Base64异常", ex);
                model = new Result<string>((int)EnumConst.ErrorCode, ex.Message, string.Empty);
            }
            finally
            {
                // Teardown runs in the reverse order of setup: the device is disconnected before
                // the module is freed.
                if (held == 2) HWDisconnectChipsetDev();
                if (held >= 1) HWFree();
            }
            return model;
        }

        /// <summary>
        /// 数据签名
        /// </summary>
        /// <param name="content"></param>
        public static Result<string> DataSignature(string content)
        {
            // Only returned when an exception is caught; every other path returns from inside the
            // try.
            Result<string> model = new Result<string>((int)EnumConst.ErrorCode, "", string.Empty);
            // What is still held (1 loaded, 2 connected) is released in finally when a step fails.
            int held = 0;
            // Setup and teardown match GetCertInfoBase64 step for step; only the action between
            // opening the container and disconnecting differs.
            try
            {
                var result = HWLoad();
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "加载核心模块失败：" + result.ErrorMessage, string.Empty);
                }
                held = 1;

                result = HWConnectChipstDev();
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "连接设备失败：" + result.ErrorMessage, string.Empty);
                }
                // From this point a failure in login, container open or signing goes through
                // finally with held at 2.
                held = 2;

                result = HWVerifyPIN();
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "登录Ukey失败：" + result.ErrorMessage, string.Empty);
                }

                result = HWOpenContainer();
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "打开容器失败：" + result.ErrorMessage, string.Empty);
                }

                // The signature is computed while the container opened above is still open.
                var signResult = HWDataSignature(content);
                // An empty content string also ends here, because HWDataSignature catches its own
                // exception and returns ErrorCode; cleanup then runs as for any other failed step.
                if (signResult.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(signResult.ResultCode, "数据签名失败：" + signResult.ErrorMessage, string.Empty);
                }

                // As in the certificate path, held is lowered before the result is checked, so
                // finally only frees the module.
                result = HWDisconnectChipsetDev();
                held = 1;
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "断开设备连接失败：" + result.ErrorMessage, string.Empty);
                }

                result = HWFree();
                held = 0;
                if (result.ResultCode != (int)EnumConst.SuccessCode)
                {
                    return new Result<string>(result.ResultCode, "释放核心模块失败：" + result.ErrorMessage, string.Empty);
                }

                // The signature is returned only after disconnect and free both succeed; a failure
                // there discards it.
                return signResult;
            }
            catch (Exception ex)
            {
                // Logged under its own message, then reported as ErrorCode with the exception
                // text.
                LogHelper.Error(typeof(HWGMSignApi).FullName, "数据签名异常", ex);
                model = new Result<string>((int)EnumConst.ErrorCode, ex.Message, string.Empty);
            }
            finally
            {
                if (held == 2) HWDisconnectChipsetDev();
                if (held >= 1) HWFree();
            }
            return model;
        }

        /// <summary>
        /// 加载核心模块
        /// SDR_Load
        /// </summary>
        /// <returns></returns>
        static Result<bool> HWLoad()
        {
            // Starts as ErrorCode and is replaced on every path. A non-success native code passes
            // through unchanged as ResultCode together with the library's text for that code,
            // while success yields true.
            Result<bool> model = new Result<bool>((int)EnumConst.ErrorCode, "", false);
            try
            {
                // Both public methods call this first, before any device call.
                int result = HWPDFSignatureApi.HWLoad();
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<bool> { ResultCode = result, ErrorMessage = resultMsg };
                }
                else
                {
                    model = new Result<bool>(result, "加载核心模块成功", true);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and returned as ErrorCode with the exception text, so
                // callers only ever see a Result.
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWLoad异常", ex);
                model = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = ex.Message };
            }
            return model;
        }

        /// <summary>
        /// 释放核心模块
        /// SDR_Free
        /// </summary>
        /// <returns></returns>
        static Result<bool> HWFree()
        {
            Result<bool> model = new Result<bool>((int)EnumConst.ErrorCode, "", false);
            try
            {
                // Called as the last step of each sequence, and again from finally when a later
                // step fails while held is 1 or 2.
                int result = HWPDFSignatureApi.HWFree();
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<bool> { ResultCode = result, ErrorMessage = resultMsg };
                }
                else
                {
                    model = new Result<bool>(result, "释放核心模块成功", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWFree异常", ex);
                model = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = ex.Message };
            }
            return model;
        }

        /// <summary>
        /// 连接设备
        /// SDR_ConnectChipstDev
        /// </summary>
        /// <returns></returns>
        static Result<bool> HWConnectChipstDev()
        {
            // Same pattern as HWLoad: the native code is passed through on failure, and true on
            // success.
            Result<bool> model = new Result<bool>((int)EnumConst.ErrorCode, "", false);
            try
            {
                // An empty string is passed as the device argument.
                int result = HWPDFSignatureApi.HWConnectChipstDev(string.Empty);
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<bool> { ResultCode = result, ErrorMessage = resultMsg };
                }
                else
                {
                    model = new Result<bool>(result, "连接设备成功", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWConnectChipstDev异常", ex);
                model = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = ex.Message };
            }
            return model;
        }

        /// <summary>
        /// UKey登录
        /// SDR_VerifyPIN
        /// </summary>
        /// <returns></returns>
        static Result<bool> HWVerifyPIN()
        {
            Result<bool> model = new Result<bool>((int)EnumConst.ErrorCode, "", false);
            // Passed by reference, so the native call can write back a retry count; the value is
            // not read afterwards.
            uint retryCount = 0;
            var pass = "<UKEY_PIN>";
            try
            {
                // retryCount goes by reference so the native login can write to it; only the
                // returned code decides the result.
                int result = HWPDFSignatureApi.HWVerifyPIN(pass, ref retryCount);
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<bool> { ResultCode = result, ErrorMessage = resultMsg };
                }
                else
                {
                    model = new Result<bool>(result, "UKey登录成功", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWVerifyPIN异常", ex);
                model = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = ex.Message };
            }
            return model;
        }

        /// <summary>
        /// 打开容器
        /// SDR_OpenContainer
        /// </summary>
        /// <returns></returns>
        static Result<bool> HWOpenContainer()
        {
            // Same result mapping as the other wrappers; opening must follow a successful login in
            // both public sequences.
            Result<bool> model = new Result<bool>((int)EnumConst.ErrorCode, "", false);
            try
            {
                // An empty string is passed as the container argument.
                int result = HWPDFSignatureApi.HWOpenContainer(string.Empty);
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<bool> { ResultCode = result, ErrorMessage = resultMsg };
                }
                else
                {
                    model = new Result<bool>(result, "打开容器成功", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWOpenContainer异常", ex);
                model = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = ex.Message };
            }
            return model;
        }

        /// <summary>
        /// PDF数字签名
        /// </summary>
        /// <returns></returns>
        static Result<bool> HWPdfSignature(string pdfPath)
        {
            Result<bool> model = new Result<bool>((int)EnumConst.ErrorCode, "", false);
            var strName = "\\test.pdf";       //需要处理的pdf文件名  
            string pass = "<PDF_SIGN_PASSWORD>";        //密码
            try
            {
                // The length argument is the password's character count.
                int result = HWPDFSignatureApi.HWPdfSignature(strName, pass, (uint)pass.Length);
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<bool> { ResultCode = result, ErrorMessage = resultMsg };
                }
                else
                {
                    model = new Result<bool>(result, "PDF数字签名成功", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWPdfSignature异常", ex);
                model = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = ex.Message };
            }
            return model;
        }

        /// <summary>
        /// 导出证书
        /// </summary>
        static Result<string> HWGetCertStream()
        {
            // Starts as ErrorCode with an empty string; on failure the native code and its text
            // replace it, with empty data.
            Result<string> model = new Result<string>((int)EnumConst.ErrorCode, "", string.Empty);
            try
            {
                bool isCert = true;
                // Fixed 25600-byte buffer; the native call fills it from the first element and
                // reports the used length in getLengeth.
                byte[] byteinputStr = new byte[25600];
                uint getLengeth = 0;
                // If getLengeth came back larger than 25600, GetString would throw and the catch
                // below would turn that into an ErrorCode result.
                int result = HWPDFSignatureApi.HWGetCertStream(ref byteinputStr[0], ref getLengeth, isCert);
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<string>(result, resultMsg, string.Empty);
                }
                else
                {
                    // Only the reported length is decoded, using the system default code page
                    // rather than UTF-8.
                    model = new Result<string>((int)EnumConst.SuccessCode, "导出证书成功", Encoding.Default.GetString(byteinputStr, 0, (int)getLengeth));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWGetCertStream异常", ex);
                // Exceptions give an empty string with ErrorCode, the same shape as a native
                // failure.
                model = new Result<string>((int)EnumConst.ErrorCode, ex.Message, string.Empty);
            }
            return model;
        }

        /// <summary>
        /// 数据签名
        /// </summary>
        /// <param name="content"></param>
        static Result<string> HWDataSignature(string content)
        {
            Result<string> model = new Result<string>((int)EnumConst.ErrorCode, "", string.Empty);
            try
            {
                // The content is signed as UTF-8 bytes; an empty string yields no element 0 and
                // throws, which is caught below.
                byte[] data = Encoding.UTF8.GetBytes(content);
                // The length is the UTF-8 byte count, not the character count; for example "签名" is
                // 2 characters but 6 bytes, so dataLen is 6.
                uint dataLen = (uint)data.Length;
                var pass = "<SIGN_PASSWORD>";
                // retryCount is passed by value here, so nothing is written back to it.
                uint retryCount = 0;

                // The native call writes at most into this 256-byte buffer and reports the real
                // length in signedValueLen.
                byte[] signedValue = new byte[256];
                uint signedValueLen = 0;
                // Passing ref to element 0 hands the native code the start of each array, so it
                // reads the input and writes the signature in place.
                int result = HWPDFSignatureApi.HWDataSignature(ref data[0], pass, dataLen, retryCount, ref signedValue[0], ref signedValueLen);
                // On success, for example, a reported length of 64 bytes Base64-encodes to an
                // 88-character string.
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<string>(result, resultMsg, string.Empty);
                }
                else
                {
                    // Only the reported length is Base64-encoded, so unused buffer bytes are not
                    // included.
                    model = new Result<string>((int)EnumConst.SuccessCode, "数据签名成功", Convert.ToBase64String(signedValue, 0, (int)signedValueLen));
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWDataSignature异常", ex);
                // As in HWGetCertStream, an exception yields ErrorCode with an empty string.
                model = new Result<string>((int)EnumConst.ErrorCode, ex.Message, string.Empty);
            }
            return model;
        }

        /// <summary>
        /// 断开设备连接
        /// SDR_DisconnectChipsetDev
        /// </summary>
        /// <returns></returns>
        static Result<bool> HWDisconnectChipsetDev()
        {
            Result<bool> model = new Result<bool>((int)EnumConst.ErrorCode, "", false);
            try
            {
                // Runs after the action succeeds, and from finally when held is still 2 after a
                // failed step.
                int result = HWPDFSignatureApi.HWDisconnectChipsetDev();
                if (result != (int)EnumConst.SuccessCode)
                {
                    string resultMsg = HWPDFSignatureApi.GetErrorMessage(result);
                    model = new Result<bool> { ResultCode = result, ErrorMessage = resultMsg };
                }
                else
                {
                    model = new Result<bool>(result, "断开设备连接成功", true);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(HWGMSignApi).FullName, "HWDisconnectChipsetDev异常", ex);
                model = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = ex.Message };
            }
            return model;
        }
    }
}
