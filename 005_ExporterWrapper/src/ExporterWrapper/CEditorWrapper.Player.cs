using System;
using System.Collections;

namespace ExporterWrapper
{
    /// <summary>
    /// The player and timeline calls of the editor, each passed to the native editor.
    /// </summary>
    public partial class CEditorWrapper
    {
        unsafe public void InitPlay(HWND__* hWnd, HWND__* hWndParent)
        {
            editor->Engine.InitPlay((IntPtr)hWnd);
        }

        /// <summary>
        /// Where in the preview window the picture goes; the stand-in player draws no picture.
        /// </summary>
        public void SetPreviewRect(int left, int top, int right, int bottom)
        {
        }

        unsafe public bool OpenFile(String fileName)
        {
            return editor->Engine.OpenFile(fileName);
        }

        unsafe public void CloseFile()
        {
            editor->Engine.CloseFile();
        }

        unsafe public uint GetWidth() { return editor->Engine.Info("width"); }
        unsafe public uint GetHeight() { return editor->Engine.Info("height"); }
        unsafe public uint GetAspectNum() { return editor->Engine.Info("aspectNum"); }
        unsafe public uint GetAspectDen() { return editor->Engine.Info("aspectDen"); }
        unsafe public uint GetFramerate() { return editor->Engine.Info("rate"); }
        unsafe public uint GetFramerateBase() { return editor->Engine.Info("scale"); }
        unsafe public ulong GetDuration() { return editor->Engine.Info("duration"); }
        unsafe public uint GetFrameNum() { return editor->Engine.Info("frames"); }

        unsafe public uint GetTotalFrame()
        {
            return editor->Engine.TotalFrame;
        }

        unsafe public void CreateTimeline()
        {
            editor->Engine.CreateTimeline();
        }

        unsafe public void DeleteTimeline()
        {
            editor->Engine.DeleteTimeline();
        }

        /// <summary>
        /// Adds the whole opened file to the timeline.
        /// </summary>
        unsafe public void AddSource()
        {
            uint frames = editor->Engine.Info("frames");
            editor->Engine.AddSource(0, frames == 0 ? 0 : frames - 1);
        }

        unsafe public void AddSourceByDivision(int from, int to)
        {
            editor->Engine.AddSource((uint)from, (uint)to);
        }

        /// <summary>
        /// Puts the marked cuts of each video (tagPlayVideoInfo) on the timeline, in order (the whole file when it has none).
        /// </summary>
        unsafe public void AddMovieList(ArrayList videoInfoList)
        {
            editor->Engine.CreateTimeline();
            foreach (tagPlayVideoInfo video in videoInfoList)
            {
                editor->Engine.OpenFile(video.filePath);
                // A video without cuts plays whole.
                if (video.cutInfo.Count == 0)
                {
                    AddSource();
                }
                foreach (tagPlayCutInfo cut in video.cutInfo)
                {
                    editor->Engine.AddSource(cut.inPoint, cut.outPoint);
                }
            }
        }

        unsafe public void StartPlay()
        {
            editor->Engine.SetPosition(0);
            m_state = STATE_STOP;
        }

        unsafe public void Play()
        {
            editor->Engine.Play();
            m_state = STATE_PLAY;
        }

        unsafe public void PausePlay()
        {
            editor->Engine.Pause();
            m_state = STATE_PAUSE;
        }

        unsafe public void ContinuePlay()
        {
            editor->Engine.Play();
            m_state = STATE_PLAY;
        }

        /// <summary>
        /// Pauses or resumes, keeping the state when it already matches.
        /// </summary>
        public void SetPauseState(bool pause)
        {
            if (pause && m_state == STATE_PLAY)
            {
                PausePlay();
            }
            else if (!pause && m_state == STATE_PAUSE)
            {
                ContinuePlay();
            }
        }

        unsafe public void StopPlay()
        {
            editor->Engine.StopPlay();
            m_state = STATE_STOP;
        }

        unsafe public void Forward()
        {
            editor->Engine.Step(1);
        }

        unsafe public void Reverse()
        {
            editor->Engine.Step(-1);
        }

        unsafe public void SetPosition(uint frame)
        {
            editor->Engine.SetPosition(frame);
        }

        /// <summary>
        /// Player sound; the stand-in player plays no sound, so volume and silence are ignored.
        /// </summary>
        public void SetVolume(uint volume)
        {
        }

        public void SetSilenceVolume(bool silence)
        {
        }

        unsafe public void GetPictureByFrame(int frame, uint width, uint height, Array bgraValues)
        {
            editor->Engine.SetPosition((uint)frame);
            editor->Engine.GetPicture(width, height, (uint[])bgraValues);
        }

        unsafe public bool SavePictureByFrame(uint frame, String fileName)
        {
            editor->Engine.SetPosition(frame);
            return editor->Engine.SavePicture(fileName);
        }
    }
}
