/*
 * Drives the signing pad through HWSignApi: it opens and closes the device, reports its status and
 * info, and shows the signing, writing and fingerprint dialogs for the current ViewModel.
 * ShowWindow and GetDeviceInfo check the Open flag, so OpenDevice has to succeed first. ShowWindow
 * checks the connection, then picks a form by WindowType. Signing forms can chain into the
 * fingerprint form, and cancelling the fingerprint step reopens the signing form with the saved
 * note. Only the bitmap is returned; SignNote, Finger and FingerFeatures hold the rest for the
 * caller to read afterwards.
 */
using PrinoTro.HWApi;
using PrinoTro.Log;
using PrinoTro.Model;
using PrinoTro.SignWindow;
using PrinoTro.SignWindow.SX;
using SignatureCore.Enum;
using SignatureCore.Model;
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace PrinoTro
{
    /// <summary>
    /// Holds device open state and the results of the last dialog; ShowWindow clears SignNote and
    /// FingerFeatures before each run.
    /// </summary>
    public class HWSignatureWindow
    {
        /// <summary>
        /// Raised from myDeviceStatus with a boxed int 0 or 1 as the sender.
        /// </summary>
        public EventHandler DeviceStatusEventHander = null;
        /// <summary>
        /// ShowWindow switches on this model's WindowType; callers replace it before each dialog.
        /// </summary>
        public SignViewModel ViewModel { get; set; } = new SignViewModel(SignWindowType.SXNoFinger, false, new PersonInfo { Name = "签名人" }, "请用签名笔在签名板上签字！");

        /// <summary>
        /// 是否开启设备
        /// </summary>
        public bool Open { get; set; }

        /// <summary>
        /// Holds the note from the last confirmed signing or writing dialog, and stays null after a
        /// cancel.
        /// </summary>
        public SignNoteModel SignNote { get; set; }

        /// <summary>
        /// Reset to empty before each dialog and set only when a fingerprint dialog is not
        /// cancelled.
        /// </summary>
        public string FingerFeatures { get; set; }
        /// <summary>
        /// Passed to ZWForm as its starting finger and overwritten from the form after every
        /// fingerprint dialog, so it carries over between calls.
        /// </summary>
        public int? Finger { get; set; }


        /// <summary>
        /// Does not need the device to be open and never changes the Open flag.
        /// </summary>
        public Result<bool> DeviceDetection()
        {
            Result<bool> model = new Result<bool>((int)EnumConst.SuccessCode, "", true);
            // 设备是否正确连接
            int iRet = HWSignApi.GetDeviceStatus();
            // Any non-zero status counts as not connected.
            if (iRet != 0)
            {
                LogHelper.Error(this.GetType().FullName, $"设备未正确连接电脑或不正常工作 GetDeviceStatus：{iRet}");
                StringBuilder strerror = new StringBuilder();
                // The native call writes the message text into the StringBuilder.
                HWSignApi.GetErrorMessage(iRet, strerror);
                model = new Result<bool>((int)EnumConst.ErrorCode, "设备未正确连接电脑或不正常工作：" + strerror.ToString(), false);
                return model;
            }
            return model;
        }

        public Result<bool> OpenDevice()
        {
            Result<bool> res = new Result<bool>((int)EnumConst.SuccessCode, "", true);
            // Opening twice is a no-op returning success.
            if (!this.Open)
            {
                //先开启签名设备
                int Ret = HWSignApi.OpenDevice();

                if (Ret == 0)
                {
                    this.Open = true;
                    //注册设备状态改变回调函数 
                    device_status_func_call = new callBackDeviceStatusFunc(myDeviceStatus);
                    HWSignApi.RegisterDeviceStatusCallBack(device_status_func_call);
                    LogHelper.Debug(this.GetType().FullName, $"开启设备");
                }
                else
                {
                    string strErrorMsg = _getErrorMessage(Ret);
                    LogHelper.Error(this.GetType().FullName, $"开启设备失败" + strErrorMsg);
                    res = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = $"开启设备失败:" + strErrorMsg, Data = false };
                }
            }
            return res;
        }
        public static callBackDeviceStatusFunc device_status_func_call;
        /// <summary>
        /// Any exception from a subscriber is caught and logged here, so it never escapes into the
        /// native callback.
        /// </summary>
        public void myDeviceStatus(int status)
        {
            try
            {
                // Status is collapsed to 0 or 1 and passed as the event sender.
                if (status == 0)
                {
                    DeviceStatusEventHander?.Invoke(0, new EventArgs());
                }
                else
                {
                    DeviceStatusEventHander?.Invoke(1, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType().FullName, $"设备状态变更事件推送失败", ex);
            }
        }
        /// <summary>
        /// 关闭设备
        /// </summary>
        /// <returns></returns>
        public Result<bool> CloseDevice()
        {
            Result<bool> res = new Result<bool>((int)EnumConst.SuccessCode, "", true);
            // Closing a device that is not open returns success without a native call.
            if (this.Open)
            {
                int iRet = HWSignApi.CloseDevice();
                if (iRet == 0)
                {
                    this.Open = false;
                    // Unregistered only after a successful close; a failed close keeps Open true
                    // and the callback registered.
                    HWSignApi.UnregisterDeviceStatusCallBack(device_status_func_call);
                    LogHelper.Debug(this.GetType().FullName, $"关闭设备");
                }
                else
                {
                    string strErrorMsg = _getErrorMessage(iRet);
                    LogHelper.Error(this.GetType().FullName, $"关闭设备失败" + strErrorMsg);
                    res = new Result<bool> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = $"关闭设备失败:" + strErrorMsg, Data = false };
                }
            }
            return res;
        }
        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        public Result<DeviceInfo> GetDeviceInfo()
        {
            // The default result covers the case of a device that is not open.
            Result<DeviceInfo> res = new Result<DeviceInfo> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = "设备未启动", Data = new DeviceInfo() };

            // Device info is only queried while the device is open.
            if (!this.Open)
            {
                return res;
            }
            DEVICE_INFO info = new DEVICE_INFO();
            // The native call fills info by reference; its fields are only read when the return
            // code is 0.
            int iRet = HWSignApi.GetDeviceInfo(ref info);
            if (iRet != 0)
            {
                StringBuilder strerror = new StringBuilder();
                HWSignApi.GetErrorMessage(iRet, strerror);
                LogHelper.Error(this.GetType().FullName, "获取设备信息失败：" + strerror.ToString());
                res = new Result<DeviceInfo> { ResultCode = (int)EnumConst.ErrorCode, ErrorMessage = "获取设备信息失败", Data = new DeviceInfo() };
                return res;
            }
            var model = new DeviceInfo();
            // Each numeric field is converted with ToString.
            model.DeviceType = info.DeviceType.ToString();
            model.ProductId = info.productID.ToString();
            model.VendorId = info.vendorID.ToString();
            model.DriverVersion = info.DllVersion.ToString();
            model.Certificate = "examplesign";
            res = new Result<DeviceInfo> { ResultCode = (int)EnumConst.SuccessCode, ErrorMessage = "获取成功", Data = model };
            return res;
        }



        /// <summary>
        /// Returns null when the device is not connected, not open, the dialog is cancelled, or an
        /// exception is logged; otherwise it returns the bitmap from the chosen form.
        /// </summary>
        public Bitmap ShowWindow()
        {
            Bitmap bitmap = null;

            try
            {

                //设备是否正确连接
                if (DeviceDetection().ResultCode != (int)EnumConst.SuccessCode)
                {
                    return bitmap;
                }
                //签名设备未启用
                if (!this.Open)
                {
                    LogHelper.Error(this.GetType().FullName, $"设备未开启，无法进入签名！");
                    return bitmap;
                }

                // Cleared so a cancelled dialog does not return stroke data or fingerprints from a
                // previous run.
                this.SignNote = null;
                FingerFeatures = string.Empty;
                // YTQM, YTQZ and YTCY use the writing form, CJZW goes straight to fingerprint
                // capture with no signature bitmap, and every other type, including unknown ones,
                // uses the SX signing form.
                switch (ViewModel.WindowType)
                {
                    case SignWindowType.SXNoFinger:
                        bitmap = ShowSXSignForm();
                        break;
                    case SignWindowType.SXPrintNoFinger:
                        // This window type forces fingerprint capture after signing; Rao below
                        // forces it off.
                        ViewModel.NeedFingerprints = true;
                        bitmap = ShowSXSignForm();
                        break;
                    case SignWindowType.Sign:
                        bitmap = ShowSXSignForm();
                        break;
                    case SignWindowType.YTQM:
                        bitmap = ShowWriteForm();
                        break;
                    case SignWindowType.YTQZ:
                        bitmap = ShowWriteForm();
                        break;
                    case SignWindowType.PC:
                        bitmap = ShowSXSignForm();
                        break;
                    case SignWindowType.YTCY:
                        bitmap = ShowWriteForm();
                        break;
                    case SignWindowType.Rao:
                        ViewModel.NeedFingerprints = false;
                        bitmap = ShowSXSignForm();
                        break;
                    case SignWindowType.CJZW:
                        // The cancel flag is ignored here; a cancelled capture simply returns
                        // null.
                        bitmap = ShowZWForm(null, out var cancel);
                        break;
                    default:
                        bitmap = ShowSXSignForm();
                        break;
                }

            }
            catch (Exception ex)
            {
                LogHelper.Error(this.GetType().FullName, "弹框过程中失败", ex);
            }

            return bitmap;
        }
        /// <summary>
        /// A non-null signNote reopens the form with earlier strokes, which is how the fingerprint
        /// cancel path goes back one step.
        /// </summary>
        private Bitmap ShowSXSignForm(SignNoteModel signNote = null)
        {
            signNote = signNote ?? new SignNoteModel();
            var form1 = new SXSignForm(ViewModel, signNote);

            // ShowDialog blocks until the form closes, so Confirm and SignatureBitmap are read
            // afterwards.
            form1.ShowDialog();

            // Cancelling the signing dialog returns null and leaves SignNote null.
            if (!form1.Confirm)
            {
                form1.Dispose();
                return null;
            }

            var bitmap = form1.SignatureBitmap;
            //回存签批信息
            signNote = form1.SignNote;
            SignNote = signNote;
            //签批完成后需要录入指纹
            if (form1.NeedFingerprints)
            {
                form1.Dispose();
                // When fingerprint capture is cancelled, the signing dialog is reopened with the
                // saved note so strokes are kept.
                bitmap = ShowZWForm(bitmap, out var cancel);
                //取消了二次签批
                if (cancel)
                {
                    //回退一级获取签批
                    bitmap = ShowSXSignForm(signNote);
                }
            }
            return bitmap;
        }
        /// <summary>
        /// Mirrors ShowSXSignForm for the writing form, including the retry through recursion when
        /// fingerprint capture is cancelled.
        /// </summary>
        private Bitmap ShowWriteForm(SignNoteModel signNote = null)
        {
            signNote = signNote ?? new SignNoteModel();
            var writeForm = new SXWriteForm(ViewModel, signNote);
            writeForm.ShowDialog();
            if (!writeForm.Confirm)
            {
                writeForm.Dispose();
                return null;
            }
            //回存签批信息
            signNote = writeForm.SignNote;
            SignNote = signNote;
            var signBit = writeForm.SignatureBitmap;

            // Fingerprint need is read from the view model here, unlike the SX form which asks the
            // form.
            if (writeForm.ViewModel.NeedFingerprints)
            {
                writeForm.Dispose();

                var zwBit = ShowZWForm(signBit, out var cancel);
                //取消了二次签批
                if (cancel)
                {
                    //回退一级获取签批
                    signBit = ShowWriteForm(signNote);
                }
                else
                {
                    signBit = zwBit;
                }
            }
            return signBit;
        }
        /// <summary>
        /// cancel is true only when the user cancels; Replace recurses with the same input bitmap,
        /// so a chain of replacements ends in a single capture or cancel.
        /// </summary>
        private Bitmap ShowZWForm(Bitmap bitmap, out bool cancel)
        {
            cancel = false;
            var zwfrom = new ZWForm(bitmap,Finger);
            zwfrom.ShowDialog();
            // Finger is read before checking Cancel, so a finger chosen in a cancelled dialog is
            // still kept.
            Finger = zwfrom.Finger;
            if (zwfrom.Cancel)
            {
                cancel = true;
                return null;
            }
            // Set before the Replace check, so a recapture overwrites the features from the
            // replaced attempt.
            FingerFeatures = zwfrom.FingerFeatures;
            // Replace shows the finger check dialog, then recurses to capture again with the same
            // signature bitmap.
            if (zwfrom.Replace)
            {
                zwfrom.CloseForm();
                zwfrom.Dispose();
                // A missing finger is passed to the check form as 0.
                FingerForm check = new FingerForm(Finger ?? 0);
                check.ShowDialog();
                check.Dispose();
                //重新采集
                return ShowZWForm(bitmap, out cancel);
            }

            // The form's SignatureBitmap replaces the bitmap passed in as the returned image.
            bitmap = zwfrom.SignatureBitmap;

            zwfrom.CloseForm();
            zwfrom.Dispose();
            return bitmap;
        }


        /// <summary>
        /// 返回错误信息
        /// </summary>
        /// <param name="errCode">错误码</param>
        /// <returns></returns>
        public string _getErrorMessage(int errCode)
        {
            // Used by OpenDevice and CloseDevice; the native call fills the StringBuilder with the
            // text for errCode.
            StringBuilder message = new StringBuilder();
            HWSignApi.GetErrorMessage(errCode, message);

            return message.ToString();
        }
    }
}
