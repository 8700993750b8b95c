/*
 * A MahApps window that lists self-learning entries loaded from EngineStudyDao, lets the user add,
 * open or delete them, and then uploads and trains them through EngineStudyProvider. A
 * DispatcherTimer polls the training status every five seconds using Url and MyAuthor. It writes
 * the server's "result" into the view model's TrainStatusView and re-enables the NewAdd button
 * once that value is zero or less. Local edits set DataStatusDao.IsModifyed and show status "-2"
 * instead of polling. Url and MyAuthor are set only by the two-argument constructor; the
 * parameterless one leaves them unset.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using CommonTools;
using AddInUI.Model;
using AddInUI.Dao;
using AddInUI.provider;
using AsrProvider.Model;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Windows.Threading;
using Newtonsoft.Json.Serialization;

namespace AddInUI.Study
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// The timer is only configured in the constructor. timeStartRightNow starts it, and it is
        /// stopped on network errors, when the result drops to zero or below, and when the window
        /// closes.
        /// </summary>
        private DispatcherTimer checkStatus=new DispatcherTimer();
        public Author MyAuthor
        {
            get;
            set;
        }
        public String Url
        {
            get;
            set;
        }
        public MainWindow()
        {
            InitializeComponent();
            // This view model becomes the DataContext that every handler below casts back to
            // EngineStudyViewModel.
            EngineStudyViewModel model = EngineStudyDao.getEngineStudyViewModel();
            this.DataContext = model;
            checkStatus.Tick += checkStatus_Tick;
            checkStatus.Interval = TimeSpan.FromSeconds(5);

        }

        /// <summary>
        /// Runs one status check immediately so the display updates before the first five-second
        /// interval passes, then starts periodic polling.
        /// </summary>
        private void timeStartRightNow()
        {
            checkStatus_Tick(checkStatus, new EventArgs());
            checkStatus.Start();
        }

        async void checkStatus_Tick(object sender, EventArgs e)
        {
            HttpResponse res = await AddInUI.provider.EngineStudyProvider.Instance.getStatus(Url, MyAuthor);
            if(res.type==HttpResponse.Type.NETWORK)
            {
                // The timer is stopped while the dialog is awaited so that further ticks do not
                // open more dialogs, and it is restarted once the dialog is dismissed.
                checkStatus.Stop();
                await this.ShowMessageAsync("自学习服务", res.message);
                checkStatus.Start();
            }else{

                // Non-network responses are parsed as JSON with a "result" field. For example, a
                // result of 3 is shown as "3" and polling continues, while 0 or -1 re-enables
                // NewAdd and stops the timer.
                JObject obj=JsonConvert.DeserializeObject<JObject>(res.message);
                (this.DataContext as EngineStudyViewModel).TrainStatusView = obj["result"].ToString();
                if (obj["result"].ToObject<int>() <= 0)
                {
                    this.NewAdd.IsEnabled = true;
                    this.checkStatus.Stop();
                }
            }
        }
        
        /// <summary>
        /// Chains to the parameterless constructor, so the view model and timer are set up before
        /// the author and url are stored.
        /// </summary>
        public MainWindow(Author author,String url):this()
        {
            MyAuthor = author;
            Url = url;
        }

        /// <summary>
        /// Marks the data as changed since the last training. "-2" is the status shown for that
        /// case, and MetroWindow_Loaded checks the same flag.
        /// </summary>
        private void setStatusModifyed()
        {
            DataStatusDao.IsModifyed = true;
             (this.DataContext as EngineStudyViewModel).TrainStatusView = "-2";
        }
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // When changes are pending, no polling starts and NewAdd stays enabled. Otherwise
            // NewAdd is disabled until a poll reports a result of zero or less.
            if (DataStatusDao.IsModifyed)
            {
                (this.DataContext as EngineStudyViewModel).TrainStatusView = "-2";
            }
            else
            {
                this.NewAdd.IsEnabled = false;
                this.timeStartRightNow();
            }
            
        }
        /// <summary>
        /// After-training, training-error and untrained states count as idle. Any other TrainStatus
        /// is treated as training in progress, which blocks deleting, opening and silent
        /// retraining.
        /// </summary>
        private bool isStudyCompleted()
        {
            EngineStudyViewModel model = this.DataContext as EngineStudyViewModel;
            if (model.TrainStatus == TrainStatusEnum.AfterTrain || model.TrainStatus == TrainStatusEnum.TrainError || model.TrainStatus == TrainStatusEnum.UnTrain)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// The command parameter is the entry's Title. Only the first entry with that title is
        /// removed, both from the collection and through EngineStudyDao.delete.
        /// </summary>
        private async void CommandBinding_Delete_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            {
                if (e.Parameter == null)
                {
                    return;
                }
                if(!isStudyCompleted())
                {
                    System.Windows.MessageBox.Show("请等待训练完成！");
                    return;
                }

                MetroDialogSettings options = new MetroDialogSettings();
                options.AffirmativeButtonText = "是";
                options.NegativeButtonText = "否";
                options.ColorScheme = this.MetroDialogOptions.ColorScheme;

                MessageDialogResult result = await this.ShowMessageAsync("提示!", "确定删除？", MessageDialogStyle.AffirmativeAndNegative, options);

                if (result == MessageDialogResult.Affirmative)
                {
                    String name = e.Parameter.ToString();

                    EngineStudyViewModel viewmodel = this.DataContext as EngineStudyViewModel;
                    foreach (EngineStudyModel currentModel in viewmodel.EngineStudyModels)
                    {
                        if (currentModel.Title == name)
                        {
                            // The break right after Remove keeps the foreach from advancing its
                            // enumerator over the changed collection.
                            viewmodel.EngineStudyModels.Remove(currentModel);

                            EngineStudyDao.delete(currentModel);
                            break;
                        }
                    }
                    // The status is marked modified even when no title matched.
                    setStatusModifyed();
                }
            }
        }
        
        /// <summary>
        /// Shows the first entry whose Title matches in a modal DetailWindow with isAdd set to
        /// false. If none matches, viewmodel.currentModel keeps its previous value and that one is
        /// shown.
        /// </summary>
        private void CommandBinding_Open_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if(e.Parameter==null)
            {
                return;
            }
            if(!isStudyCompleted())
            {
                System.Windows.MessageBox.Show("请等待训练完成！");
                return;
            }
            DetailWindow w=new DetailWindow();

            String name = e.Parameter.ToString();

            EngineStudyViewModel viewmodel = (this.DataContext as EngineStudyViewModel);
            foreach (EngineStudyModel model in viewmodel.EngineStudyModels)
            {
                if (model.Title == name)
                {
                    viewmodel.currentModel = model;
                    break;
                }
            }

            w.DataContext = viewmodel.currentModel;
            w.isAdd = false;
            w.Save_Event += detailWindow_Save_Event;
            w.ShowDialog();
        }
        /// <summary>
        /// Raised by DetailWindow on save. The model is added to the list only when isAdd is true,
        /// because an opened entry is already in the collection. Either way, the data is marked
        /// modified.
        /// </summary>
        void detailWindow_Save_Event(EngineStudyModel model, Boolean isAdd)
        {
            EngineStudyViewModel model1 = (EngineStudyViewModel)this.DataContext;
            if (isAdd)
            {
                
                model1.EngineStudyModels.Add(model);
                
            }
            setStatusModifyed();
        }

        /// <summary>
        /// Unlike the open path, DataContext and isAdd are left as DetailWindow itself sets them.
        /// </summary>
        private void NewAdd_Click(object sender, RoutedEventArgs e)
        {
            DetailWindow w = new DetailWindow();
            w.Save_Event += detailWindow_Save_Event;
            w.ShowDialog();
        }

        /// <summary>
        /// Returns true only for a non-network response whose JSON "status" is 200. Otherwise it
        /// shows the JSON "message" and returns false. Because the message is parsed before the
        /// type check, network responses must also carry JSON with a "message" field.
        /// </summary>
        private async Task<Boolean> handleHttpRespose(HttpResponse res)
        {
            JObject obj = JsonConvert.DeserializeObject<JObject>(res.message);
            string message = obj["message"].ToObject<string>();
            MyLog.Log4.Log.Info(res.message);
                if (res.type == HttpResponse.Type.NETWORK)
                {
                    await this.ShowMessageAsync("自学习服务", message);
                }
                else
                {
                    if (obj["status"].ToObject<int>() != 200)//非200，表示报错
                    {
                        await this.ShowMessageAsync("自学习服务", message);
                    }
                    else
                    {
                        return true;
                    }
                }
            
            return false;
        }

        /// <summary>
        /// If training appears to be in progress, the user must confirm. Upload then runs, and
        /// training is requested only if the upload succeeds. On success the modified flag is
        /// cleared, NewAdd is disabled and polling restarts.
        /// </summary>
        private async void Study_Click(object sender, RoutedEventArgs e)
        {
            if (!isStudyCompleted())
            {
                MetroDialogSettings options = new MetroDialogSettings();
                options.AffirmativeButtonText = "是";
                options.NegativeButtonText = "否";
                options.ColorScheme = this.MetroDialogOptions.ColorScheme;

                MessageDialogResult result = await this.ShowMessageAsync("自学习服务", "当前正在训练中，重新训练可能会导致训练失败，确定重新训练？", MessageDialogStyle.AffirmativeAndNegative, options);

                if (result == MessageDialogResult.Negative)
                {
                    return;
                }
            }

            #region 上传
            HttpResponse res=await AddInUI.provider.EngineStudyProvider.Instance.upload(Url,MyAuthor);
            Boolean isSuccess = await handleHttpRespose(res);
            if (!isSuccess)
            {
                return;
            }
            #endregion
            #region 训练
            HttpResponse resTrain = await AddInUI.provider.EngineStudyProvider.Instance.train(Url, MyAuthor);
            Boolean isSuccessTrain = await handleHttpRespose(resTrain);
            if (!isSuccessTrain)
            {
                return;
            }
            
            await this.ShowMessageAsync("自学习服务", "模型训练中");

            DataStatusDao.IsModifyed = false;
            this.NewAdd.IsEnabled = false;
            this.timeStartRightNow();
            #endregion

        }

        /// <summary>
        /// Puts the sender back to enabled whenever its IsEnabled changes. The assignment raises
        /// the event again only if the value actually changes, so it does not loop.
        /// </summary>
        private void Button_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Button btn = sender as Button;
            btn.IsEnabled = true;
        }

        /// <summary>
        /// Stops polling so the timer does not keep firing, and calling the server, for a closed
        /// window.
        /// </summary>
        private void MetroWindow_Closing(object sender, CancelEventArgs e)
        {
            if (checkStatus.IsEnabled)
            {
                checkStatus.Stop();
            }
        }

    }
}
