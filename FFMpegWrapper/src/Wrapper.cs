/*
 * Holds native FFmpeg state as raw pointers: format, stream and codec contexts, two frames, a
 * packet, a scaler context and a file-name buffer in unmanaged memory. Cleanup releases each of
 * these that is non-null, and Dispose(true) is the path that calls it. Width and height come from
 * cached fields.
 */
using System;
using System.Runtime.InteropServices;

namespace FFMpegWrapper
{
    public class Wrapper : IDisposable
    {
        #region Private pointers
        unsafe private SwsContext* pImgConvertCtx;
        /// <summary>
        /// Cleanup frees this with Marshal.FreeHGlobal, so it must be allocated through Marshal's
        /// HGlobal allocator.
        /// </summary>
        unsafe private sbyte* fileName;
        unsafe private AVFormatContext* pFormatCtx;
        private int videoStream;
        unsafe private AVStream* pVideoStream;
        unsafe private AVCodecContext* pCodecCtx;
        unsafe private AVCodec* pCodec;
        unsafe private AVFrame* pFrame;
        unsafe private AVFrame* pFrameRGB;
        unsafe private AVPacket* packet;
        #endregion
       
        /// <summary>
        /// The null checks let this run when only some of the pointers were ever set.
        /// </summary>
        unsafe private void Cleanup()
        {
            /* Cleanup everything */
            if (null != pImgConvertCtx)
                Module1.sws_freeContext(pImgConvertCtx);
            if (null != packet)
                Module1.av_free_packet(packet);
            if (null != pFrame)
                Module1.av_free(pFrame);
            if (null != pFrameRGB)
                Module1.av_free(pFrameRGB);
            if (null != pFormatCtx)
                Module1.avformat_free_context(pFormatCtx);
            if (null != fileName)
                Marshal.FreeHGlobal((IntPtr)fileName);
        }

        unsafe public void SeekOnByte(long pos)
        {
            // Whence 0 means an absolute byte offset. The decoder is flushed afterwards so frames
            // buffered from before the seek are dropped. Both pFormatCtx and pCodecCtx must
            // already be set.
            Module1.avio_seek(pFormatCtx->pb, pos, 0);
            Module1.avcodec_flush_buffers(pCodecCtx);
        }

        private int m_width;
        private int m_height;

        public int GetWidth()
        {
            return m_width;
        }
        public int GetHeight()
        {
            return m_height;
        }
        #region Dispose
        protected virtual void Dispose(bool disposing)
        {
            // Native memory is released only on this path.
            if (disposing)
            {
                Cleanup();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
