/*
 * Plays one .wav file at a time through System.Media.SoundPlayer. Play stops and disposes the
 * previous player before creating the next one. Stop clears the field, so calling it with nothing
 * playing does nothing.
 */
using System;
using System.IO;

namespace MiveRel.Media
{
    /// <summary>
    /// 提示音播放(.wav)
    /// </summary>
    public class SoundPlayer
    {
        private System.Media.SoundPlayer Player;

        /// <summary>
        /// 播放声音文件
        /// </summary>
        public void Play(string path)
        {
            // Only the extension is checked. Path.GetExtension returns an empty string for a path
            // without one, and such a path is rejected.
            if (!".wav".Equals(Path.GetExtension(path), StringComparison.OrdinalIgnoreCase))
            {
                // mp3 等格式需要另外的解码器
                throw new NotSupportedException("只能播放 .wav 文件: " + path);
            }
            Stop();
            Player = new System.Media.SoundPlayer(path);
            // 先同步读入: 文件不存在时在这里抛出(调用方捕获), 而不是在 Mono 的播放线程上使程序退出
            Player.Load();
            Player.Play();
        }

        /// <summary>
        /// 停止
        /// </summary>
        public void Stop()
        {
            if (Player != null)
            {
                Player.Stop();
                Player.Dispose();
                Player = null;
            }
        }
    }
}
