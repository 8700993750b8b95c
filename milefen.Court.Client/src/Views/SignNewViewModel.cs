/*
 * View model for collaborative remote signing. At construction it registers two message processors
 * on one queue: one sends begin-sign messages, the other delivers signature image strings into the
 * bound SignImage collection. Helper methods decode a base64 image string into a Bitmap, scale it
 * by a factor, and stitch images top-to-bottom or side-by-side, either all into one image or in
 * groups of five. NotifyMessage then publishes a SignMessage on the event aggregator that carries
 * the fixed image path and either a merged height or a page list.
 */
using milefen.Court.Client.Core;
using milefen.Court.Client.Events;
using milefen.Court.Client.Messages;
using milefen.Court.Client.Service;
using milefen.Court.Client.Service.Entity;
using milefen.Court.Client.Service.MQ;
using System;
using System.Collections.ObjectModel;
using DevExpress.Mvvm;
using DevExpress.Mvvm.DataAnnotations;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Drawing.Imaging;
using System.Collections.Generic;
using SignMessage = milefen.Court.Client.Messages.SignMessage;

namespace milefen.Court.Client.Views
{
    /// <summary>
    /// 设置签名模式类.
    /// </summary>
    public class SignSetting
    {
        /// <summary>
        /// Gets or sets a value indicating whether 触摸签名模式.
        /// </summary>
        public bool IsTouch { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether 远程签名开关.
        /// </summary>
        public bool IsRemoteSign { get; set; }

        /// <summary>
        /// Gets or sets 签名角色.
        /// </summary>
        public string SignRole { get; set; }
    }
    /// <summary>
    /// 远程协同签名的ViewModel类
    /// </summary>
    [POCOViewModel]
    public class SignViewModel:ViewModelBase
    {
        /// <summary>
        /// Read once per instance from ConfigurationService; the queue name for both processors is
        /// built from it in the constructor.
        /// </summary>
        private string courtId = ConfigurationService.CourtId;
        /// <summary>
        /// Resolved in the constructor; used only by NotifyMessage to publish SignMessage events.
        /// </summary>
        private readonly IEventAggregator eventAggregator;
         private readonly IMessageService messageProducter;
        /// <summary>
        ///签名初始化化处理的MQ消息 
        /// </summary>
        private BeginSignMessageProcesser beginSignProcesser;
        /// <summary>
        /// 签名当前签名图片消息
        /// </summary>
        private SignImageMessageProcesser imageProcesser;
        /// <summary>
        /// 签名的路劲
        /// </summary>
        private static string imagePath = "TempFile/SignImage.png";
        /// <summary>
        /// Order matters here: messageProducter must be resolved before the processors are
        /// registered on it, and SignImage must exist before the image handler can append to it.
        /// </summary>
        public SignViewModel()
        {
           
            SignImage = new ObservableCollection<string>();
            //事件总线
            eventAggregator = this.GetService<IEventAggregator>();
            //MQ消息总线
            messageProducter = this.GetService<IMessageService>();
            //消息处理
            beginSignProcesser = new BeginSignMessageProcesser();
            imageProcesser = new SignImageMessageProcesser();
            // Both processors are registered under the same queue name, the court id followed by
            // "Sign" (for a court id of "A01", the queue is "A01Sign").
            messageProducter.RegisterProcesser<BeginSignMessage>(courtId+"Sign", beginSignProcesser);
            messageProducter.RegisterProcesser<SignImageMessage>(courtId+"Sign", imageProcesser);
            imageProcesser.MessageRecieved += (s, e) =>
            {
                try
                {
                    // The received string is stored unchanged; ChangeStringToImage is the method
                    // that turns such a base64 string into a Bitmap.
                    SignImage.Add(e.Data.ImageStream);
                }
                catch (Exception ex)
                {
                    // Errors are logged and swallowed, so a bad message never propagates out of
                    // the event handler into the processor that raised it.
                    LogManager.SystemLogger.Error(ex, "消息接受异常！");
                }
            };
        }
       
        /// <summary>
        /// 页面签名内容集合.
        /// </summary>
        public ObservableCollection<string> SignImage { get; set; }
        /// <summary>
        /// 协同签名的图片转成位图
        /// </summary>
        /// <param name="pic"></param>
        /// <returns></returns>
        public Image ChangeStringToImage(string pic)
        {
            try
            {
                // An invalid base64 string throws FormatException here, which is caught below and
                // turns into a null result.
                byte[] infoBytes = Convert.FromBase64String(pic);
                using (MemoryStream outputMemoryStream = new MemoryStream(infoBytes, 0, infoBytes.Length))
                {
                    outputMemoryStream.Write(infoBytes, 0, infoBytes.Length);
                    // GDI+ needs the source stream to stay open for the life of the Image, so the
                    // decoded image is copied into a new Bitmap that does not depend on the stream.
                    using (Image sourceImage = Image.FromStream(outputMemoryStream))
                    {
                        return new Bitmap(sourceImage);
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure, whether bad base64 or bytes GDI+ cannot decode, is logged and gives
                // null, so callers must check for null before using the image.
                Image  stringImage = null;
                LogManager.SystemLogger.Error(e, "字符串转成图片失败！");
                return stringImage;
            }
        }
        /// <summary>
        /// 发送初始化签名板，保持签名板后续消息能正常接受
        /// </summary>
        public void SendInitMessage(string msg, string name,string role=null, bool isTouch=false)
        {
            // The message goes out through the begin-sign processor registered in the constructor;
            // role defaults to null and touch mode to false.
            try
            {
                //初始化接受协同签名的图片消息队列
                beginSignProcesser.Send(new BeginSignMessage() { NoticeMessage = msg, SignName = name, SignRole = role, IsTouch = isTouch
                });
            }
            catch (Exception e)
            {
                // Send failures are logged and not rethrown, so the caller gets no sign that the
                // board was not reached.
                LogManager.SystemLogger.Error(e, "初始化&关闭签名板发送失败！");
            }  
        }
       

        /// <summary>
        /// 原始图片等比压缩
        /// </summary>
        /// <param name="srcImage">原图片</param>
        /// <param name="percent">缩放比例</param>
        public Bitmap PercentImage(Image srcImage, double percent)
        {
            // Each side is rounded with Math.Round's default round-half-to-even. A height of 300
            // at 0.5 gives 150, and 301 at 0.5 (150.5) also gives 150. A factor that rounds a side
            // to 0 makes the Bitmap constructor below throw.
            int height = int.Parse(Math.Round(srcImage.Height * percent).ToString());
            int width = int.Parse(Math.Round(srcImage.Width * percent).ToString());
            try
            {
                // The new bitmap has exactly the scaled size, and the whole source rectangle is
                // drawn into it, so the image is resized rather than cropped.
                Bitmap bitmap = new Bitmap(width, height);
                Graphics g = Graphics.FromImage(bitmap);
                g.InterpolationMode = InterpolationMode.Default;
                //绘制缩小后的图
                g.DrawImage(srcImage, new Rectangle(0, 0, width, height), new Rectangle(0, 0, srcImage.Width, srcImage.Height), GraphicsUnit.Pixel);
                g.Dispose();
                return bitmap;
            }
            catch
            {
                // A bare throw rethrows the same exception with its stack trace intact.
                throw;
            }
        }
        /// <summary>
        /// 合并图片（纵向，5张）
        /// </summary>
        /// <param name="list">图片集合</param>
        /// <param name="longitudinalMergeImage">合并后的图片集合</param>
        public void MergeImagesLongitudinal(List<Image> list, List<Image> longitudinalMergeImage)
        {
            try
            {
                // An empty list adds nothing to the output list.
                if (list.Count > 0)
                {
                    // Example with 12 images: count1 is 2 and count2 is 2. Indices 0–4 and 5–9
                    // each become one stacked image, and indices 10–11 become a third, so three
                    // images are appended.
                    int count1 = list.Count / 5;
                    int count2 = list.Count % 5;
                    //为5的整数倍
                    for (int i = 0; i < count1; i++)
                    {
                        Image firstImage = list[i * 5];
                        for (int j = i * 5 + 1; j < i * 5 + 5; j++)
                        {
                            firstImage = MergeTwoImagesLongitudinal(firstImage, list[j]);
                        }
                        // Each group of five takes four pairwise merges, and every merge returns a
                        // new Bitmap that becomes the left-hand input of the next one.
                        longitudinalMergeImage.Add(firstImage);
                    }
                    //余数
                    if (count2 > 0)
                    {
                        // With a remainder of 1, the inner loop does not run, so the leftover
                        // input image itself is appended unmerged.
                        Image firstImage = list[count1 * 5];
                        for (int j = count1 * 5 + 1; j < count1 * 5 + count2; j++)
                        {
                            firstImage = MergeTwoImagesLongitudinal(firstImage, list[j]);
                        }
                        longitudinalMergeImage.Add(firstImage);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 合并图片（横向）
        /// </summary>
        /// <param name="list">图片集合</param>
        public Image MergeImagesTransverse(List<Image> list)
        {
            try
            {
                if (list.Count > 0)
                {
                    // A one-element list returns that same Image instance, not a copy.
                    Image firstImage = list[0];
                    for (int i = 1; i < list.Count; i++)
                    {
                        firstImage = MergeTwoImagesTransverse(firstImage, list[i]);
                    }
                    return firstImage;
                }
                // An empty list gives null rather than an empty image.
                return null;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 合并图片（纵向）
        /// </summary>
        /// <param name="list">图片集合</param>
        /// <returns></returns>
        public Image MergeImagesLongitudinal2(List<Image> list)
        {
            try
            {
                if (list.Count > 0)
                {
                    // Same folding as MergeImagesTransverse, but it stacks each image below the
                    // running result.
                    Image firstImage = list[0];
                    for (int i = 1; i < list.Count; i++)
                    {
                        firstImage = MergeTwoImagesLongitudinal(firstImage, list[i]);
                    }
                    return firstImage;
                }
                return null;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        ///合并图片（横向，5张）
        /// </summary>
        /// <param name="list"></param>
        /// <param name="transverseMergeImage"></param>
        public void MergeImagesTransverse2(List<Image> list, List<Image> transverseMergeImage)
        {
            try
            {
                if (list.Count > 0)
                {
                    // Same grouping into fives as MergeImagesLongitudinal, but each group is
                    // joined side by side.
                    int count1 = list.Count / 5;
                    int count2 = list.Count % 5;
                    //为5的整数倍
                    for (int i = 0; i < count1; i++)
                    {
                        Image firstImage = list[i * 5];
                        for (int j = i * 5 + 1; j < i * 5 + 5; j++)
                        {
                            firstImage = MergeTwoImagesTransverse(firstImage, list[j]);
                        }
                        transverseMergeImage.Add(firstImage);
                    }
                    //余数
                    if (count2 > 0)
                    {
                        Image firstImage = list[count1 * 5];
                        for (int j = count1 * 5 + 1; j < count1 * 5 + count2; j++)
                        {
                            firstImage = MergeTwoImagesTransverse(firstImage, list[j]);
                        }
                        transverseMergeImage.Add(firstImage);
                    }
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 合并两张图片（纵向）
        /// </summary>
        /// <param name="firstImage">第一张图片</param>
        /// <param name="secondImage">第二张图片</param>
        /// <returns></returns>
        public Bitmap MergeTwoImagesLongitudinal(Image firstImage, Image secondImage)
        {
            try
            {
                // A null anywhere in the lists passed to the merge methods surfaces as this
                // ArgumentNullException through their rethrows.
                if (firstImage == null)
                {
                    throw new ArgumentNullException("firstImage");
                }
                if (secondImage == null)
                {
                    throw new ArgumentNullException("secondImage");
                }
                // The result is as wide as the wider input and one pixel taller than both heights
                // combined. Merging 200×50 with 150×60 gives 200×111, with the second image
                // starting at y = 51.
                int width = firstImage.Width > secondImage.Width ? firstImage.Width : secondImage.Width;
                int height = firstImage.Height + secondImage.Height + 1;
                // A new 32bppArgb bitmap starts fully transparent, so the one-pixel gap row and
                // the area beside the narrower image stay transparent.
                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    // The destination and source rectangles have the same size, so both images are
                    // copied pixel for pixel without scaling.
                    g.DrawImage(firstImage, new Rectangle(new Point(), firstImage.Size), new Rectangle(new Point(), firstImage.Size), GraphicsUnit.Pixel);
                    g.DrawImage(secondImage, new Rectangle(new Point(0, firstImage.Height + 1), secondImage.Size), new Rectangle(new Point(), secondImage.Size), GraphicsUnit.Pixel);
                }
                return bitmap;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 合并两张图片（横向）
        /// </summary>
        /// <param name="firstImage">第一张图片</param>
        /// <param name="secondImage">第二张图片</param>
        /// <returns></returns>
        public Bitmap MergeTwoImagesTransverse(Image firstImage, Image secondImage)
        {
            try
            {
                if (firstImage == null)
                {
                    throw new ArgumentNullException("firstImage");
                }
                if (secondImage == null)
                {
                    throw new ArgumentNullException("secondImage");
                }
                // The horizontal mirror of the vertical merge: widths add plus a one-pixel gap
                // column, height is the larger of the two, and the second image starts at x =
                // first width + 1.
                int width = firstImage.Width + secondImage.Width + 1;
                int height = firstImage.Height > secondImage.Height ? firstImage.Height : secondImage.Height;
                Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.DrawImage(firstImage, new Rectangle(new Point(), firstImage.Size), new Rectangle(new Point(), firstImage.Size), GraphicsUnit.Pixel);
                    g.DrawImage(secondImage, new Rectangle(new Point(firstImage.Width + 1, 0), secondImage.Size), new Rectangle(new Point(), secondImage.Size), GraphicsUnit.Pixel);
                }
                return bitmap;
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// The relative path "TempFile/SignImage.png" is resolved against the process's current
        /// directory. The image argument supplies only its height; when it is null, the pages list
        /// (which may itself be null) is sent instead.
        /// </summary>
        public void NotifyMessage(Image image = null, List<int> pages = null)
        {
            var fullPath = Path.GetFullPath(imagePath);
            if (image != null)
            {
                // In this branch Pages is left unset and only the merged height is sent.
                eventAggregator.Notify(new SignMessage()
                {
                    FileName = fullPath,
                    MergeImageHeight = image.Height
                });
             
            }
            else
            {
                eventAggregator.Notify(new SignMessage()
                {
                    FileName = fullPath,
                    Pages = pages
                });
            }
        }



    }
}
