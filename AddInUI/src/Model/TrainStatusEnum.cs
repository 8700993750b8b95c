namespace AddInUI.Model
{
    /// <summary>
    /// Training state by the proxy's getStatus result: above 0 running, 0 done, -1 failed, -2 not trained
    /// (never, or the texts changed since the last run).
    /// </summary>
    public enum TrainStatusEnum
    {
        UnTrain = -2,
        TrainError = -1,
        AfterTrain = 0,
        Training = 1
    }
}
