using System;
using System.Collections.Generic;
using System.Linq;
using milefen.Court.Client.Core;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.Enums;

namespace milefen.Court.Client.Service.Local
{
    /// <summary>
    /// Usage telemetry: each click or action is kept with its area and time, and sent with the
    /// time spent in each recognition pattern when the hearing closes (argus/behavior, argus/modelTime).
    /// </summary>
    public static class DataBuryingManager
    {
        private static readonly List<object> operations = new List<object>();

        public static void AddOperationData(OperationType type, OperationArea area)
        {
            lock (operations)
                operations.Add(new
                {
                    operationType = (int)type,
                    operationName = EnumHelper.GetDescription(type),
                    operationArea = (int)area,
                    areaName = EnumHelper.GetDescription(area),
                    time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")
                });
        }

        /// <summary>Sends the actions kept so far and forgets them; waits for the server. Failures are logged (the actions are kept for the next try).</summary>
        public static void UploadUserOperation(string caseNo, int caseNums)
        {
            object[] sent;
            lock (operations) sent = operations.ToArray();
            if (sent.Length == 0) return;
            try
            {
                new BusinessService().UploadUserOperation(new
                {
                    courtId = ConfigurationService.CourtId,
                    courtCode = ConfigurationService.CourtCode,
                    caseNo,
                    caseNums,
                    operations = sent
                }).GetAwaiter().GetResult();
                lock (operations) operations.RemoveRange(0, Math.Min(sent.Length, operations.Count));
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "用户操作数据上传失败");
            }
        }

        /// <summary>Sends the minutes spent in learning and in skilled mode; waits for the server.</summary>
        public static void UploadPartternTime(string caseNo, int caseNums, double learningTime, double skilledTime)
        {
            try
            {
                new BusinessService().UploadPartternTime(new
                {
                    courtId = ConfigurationService.CourtId,
                    courtCode = ConfigurationService.CourtCode,
                    caseNo,
                    caseNums,
                    learningTime = Math.Round(learningTime, 2),
                    skilledTime = Math.Round(skilledTime, 2)
                }).GetAwaiter().GetResult();
            }
            catch (Exception ex)
            {
                LogManager.SystemLogger.Error(ex, "模式使用时长上传失败");
            }
        }
    }
}
