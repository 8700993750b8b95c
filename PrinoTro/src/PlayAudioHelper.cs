/*
 * Plays embedded audio prompts through one shared static SoundPlayer, chosen by a finger number
 * from 1 to 10 for the finger and success clips, or fixed for the proceed clip. Each call builds a
 * new player from a resource and overwrites the shared field, so the field holds whatever the most
 * recent call chose. PlayFinger and PlayProceed start playback with Play and return at once, while
 * PlaySuccess plays synchronously on a new thread. The two finger methods log failures through
 * LogHelper instead of throwing, and PlayProceed has no such guard.
 */
using System;
using System.Media;
using PrinoTro.Log;
using System.Threading;
namespace PrinoTro
{
    /// <summary>
    /// 播放采集提示音
    /// </summary>
    public class PlayAudioHelper
    {
        /// <summary>
        /// 播放音频对象
        /// </summary>
        static SoundPlayer soundPlayer;

        /// <summary>
        /// 播放手指提示音
        /// </summary>
        /// <param name="finger"></param>
        public static void PlayFinger(int finger)
        {
            // Failures in resource loading or playback are caught and logged below instead of
            // reaching the caller.
            try
            {
                switch (finger)
                {
                    // By their resource names, numbers 1 to 5 select left-hand clips from thumb to
                    // little finger and 6 to 10 the matching right-hand clips; PlaySuccess uses
                    // the same numbering.
                    case 1:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按左手拇指);
                        break;
                    case 2:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按左手食指);
                        break;
                    case 3:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按左手中指);
                        break;
                    case 4:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按左手无名指);
                        break;
                    case 5:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按左手小指);
                        break;
                    case 6:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按右手拇指);
                        break;
                    case 7:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按右手食指);
                        break;
                    case 8:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按右手中指);
                        break;
                    case 9:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按右手无名指);
                        break;
                    case 10:
                        soundPlayer = new SoundPlayer(Properties.Resources.请按右手小指);
                        break;
                    default:
                        // Any other number, including 0 and negatives, returns without sound and
                        // leaves soundPlayer pointing at the previous call's player.
                        return;
                }

                if (soundPlayer != null)
                {
                    // Play returns immediately and the clip continues in the background.
                    soundPlayer.Play();
                }
            }
            catch (Exception ex)
            {
                LogHelper.Error(typeof(PlayAudioHelper).FullName, "播放手指提示音异常", ex);
            }
        }

        /// <summary>
        /// 播放采集完成提示音
        /// </summary>
        /// <param name="finger"></param>
        public static void PlaySuccess(int finger)
        {
            try
            {
                switch (finger)
                {
                    case 1:
                        soundPlayer = new SoundPlayer(Properties.Resources.左手拇指指纹采集成功);
                        break;
                    case 2:
                        soundPlayer = new SoundPlayer(Properties.Resources.左手食指指纹采集成功);
                        break;
                    case 3:
                        soundPlayer = new SoundPlayer(Properties.Resources.左手中指指纹采集成功);
                        break;
                    case 4:
                        soundPlayer = new SoundPlayer(Properties.Resources.左手无名指指纹采集成功);
                        break;
                    case 5:
                        soundPlayer = new SoundPlayer(Properties.Resources.左手小指指纹采集成功);
                        break;
                    case 6:
                        soundPlayer = new SoundPlayer(Properties.Resources.右手拇指指纹采集成功);
                        break;
                    case 7:
                        soundPlayer = new SoundPlayer(Properties.Resources.右手食指指纹采集成功);
                        break;
                    case 8:
                        soundPlayer = new SoundPlayer(Properties.Resources.右手中指指纹采集成功);
                        break;
                    case 9:
                        soundPlayer = new SoundPlayer(Properties.Resources.右手无名指指纹采集成功);
                        break;
                    case 10:
                        soundPlayer = new SoundPlayer(Properties.Resources.右手小指指纹采集成功);
                        break;
                    default:
                        return;
                }

                if (soundPlayer != null)
                {
                    // PlaySync blocks until the clip ends, so it runs on its own thread to keep
                    // the caller from waiting. Errors raised inside this thread are logged there.
                    SoundPlayer player = soundPlayer;
                    // The delegate captures the local player, not the static field, so a later
                    // call that reassigns soundPlayer before this thread runs cannot change which
                    // clip it plays.
                    Thread thread = new Thread(delegate()
                    {
                        try
                        {
                            player.PlaySync();
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(typeof(PlayAudioHelper).FullName, "播放指纹采集完成提示音异常", ex);
                        }
                    });
                    // A new Thread is a foreground thread by default, so the process will not exit
                    // until PlaySync returns; each call starts a separate thread.
                    thread.Start();
                }
            }
            catch (Exception ex)
            {
                // This outer handler covers resource loading and thread creation; exceptions from
                // PlaySync itself are logged inside the thread.
                LogHelper.Error(typeof(PlayAudioHelper).FullName, "播放指纹采集完成提示音异常", ex);
            }
        }

        /// <summary>
        /// 播放继续提示音
        /// </summary>
        public static void PlayProceed()
        {
            // Unlike the finger methods this has no try block, so a failure to load or play the
            // resource propagates to the caller.
            soundPlayer = new SoundPlayer(Properties.Resources.抬起手指再按一次);
            soundPlayer.Play();
        }
    }
}
