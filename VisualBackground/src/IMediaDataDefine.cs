/*
 * Declares sequential, ANSI-charset structs that mirror native media records field by field so
 * they can be marshalled to and from unmanaged code. The video and audio records each carry format
 * details, a timestamp and pointer-plus-size pairs for the payload and a reserve block.
 * bclMediaData embeds both records by value behind an integer type flag.
 */
using System;
using System.Runtime.InteropServices;
namespace VisualBackground
{
    /// <summary>
    /// Sequential layout keeps the fields in declared order, so inserting, removing or reordering a
    /// field would shift every later offset seen by the native side.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct bclVideoData
    {
        private int m_nIndx;
        /// <summary>
        /// A fixed inline buffer of 32 elements; under CharSet.Ansi each char marshals as one byte,
        /// so the native field is 32 bytes wide.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        private char[] m_szCodec;
        private int m_nCodecID;
        private int m_nPixFmt;
        private int m_nWidth;
        private int m_nHeight;
        private int m_nFramerate;
        private int m_nGop;
        private int m_nMaxBytesPerSec;
        private int m_nInterlace;
        private int m_nKey;
        private int m_nCutX;
        private int m_nCutY;
        private int m_nCutW;
        private int m_nCutH;
        private long m_llPTS;
        /// <summary>
        /// The payload is carried as a raw pointer with its byte count in m_uDataSize, so the
        /// managed struct itself holds no frame bytes.
        /// </summary>
        private IntPtr m_pData;
        private int m_uDataSize;
        private IntPtr m_pReserve;
        private int m_nReserveSize;
    }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct bclAudioData
    {
        private int m_nIndx;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
        private char[] m_szCodec;
        private int m_nCodecID;
        private int m_nSmpFmt;
        private int m_nChannels;
        private int m_nSampleRate;// 采样率
        private int m_nBit;
        private long m_llPTS;

        private IntPtr m_pData;
        private int m_uDataSize;
        private IntPtr m_pReserve;
        private int m_nReserveSize;
    }
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct bclMediaData
    {
        private int m_nType;//0:音频  1:视频
        /// <summary>
        /// Both records are always present by value, so the struct reserves room for video and
        /// audio whatever m_nType says.
        /// </summary>
        private bclVideoData m_tagVideoData;
        private bclAudioData m_tagAudioData;

    }
}
