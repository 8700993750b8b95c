using System.IO;

namespace PrinoTro.Properties
{
    /// <summary>
    /// 采集提示音。录音文件不在仓库中：每条提示音是一段无声的 WAV（只有文件头），播放时不出声。
    /// </summary>
    internal static class Resources
    {
        internal static Stream 请按左手拇指 => Blank();

        internal static Stream 请按左手食指 => Blank();

        internal static Stream 请按左手中指 => Blank();

        internal static Stream 请按左手无名指 => Blank();

        internal static Stream 请按左手小指 => Blank();

        internal static Stream 请按右手拇指 => Blank();

        internal static Stream 请按右手食指 => Blank();

        internal static Stream 请按右手中指 => Blank();

        internal static Stream 请按右手无名指 => Blank();

        internal static Stream 请按右手小指 => Blank();

        internal static Stream 左手拇指指纹采集成功 => Blank();

        internal static Stream 左手食指指纹采集成功 => Blank();

        internal static Stream 左手中指指纹采集成功 => Blank();

        internal static Stream 左手无名指指纹采集成功 => Blank();

        internal static Stream 左手小指指纹采集成功 => Blank();

        internal static Stream 右手拇指指纹采集成功 => Blank();

        internal static Stream 右手食指指纹采集成功 => Blank();

        internal static Stream 右手中指指纹采集成功 => Blank();

        internal static Stream 右手无名指指纹采集成功 => Blank();

        internal static Stream 右手小指指纹采集成功 => Blank();

        internal static Stream 抬起手指再按一次 => Blank();

        /// <summary>
        /// Each call builds a new stream, so every playback has its own position and may dispose
        /// it.
        /// </summary>
        static Stream Blank()
        {
            var stream = new MemoryStream();
            // The writer is not disposed, because disposing a BinaryWriter also closes the
            // MemoryStream returned below.
            var writer = new BinaryWriter(stream);
            // RIFF/WAVE，PCM 单声道 16kHz 16位，数据长度 0
            writer.Write(0x46464952); writer.Write(36); writer.Write(0x45564157);
            writer.Write(0x20746D66); writer.Write(16); writer.Write((short)1); writer.Write((short)1);
            // Byte rate 32000 = 16000 samples × 2 bytes. Block align 2 = 1 channel × 2 bytes.
            writer.Write(16000); writer.Write(32000); writer.Write((short)2); writer.Write((short)16);
            writer.Write(0x61746164); writer.Write(0);
            // Rewind so the reader starts at the header, not at the end just written.
            stream.Position = 0;
            return stream;
        }
    }
}
