/*
 * Receiver of transport-control calls. It covers cueing by default, index or guid; play, stop and
 * pause; seeking by frames or seconds; speed changes; recording; and the stop-at-end and loop
 * switches.
 */
namespace GalvoRo.ByteCommunication
{
    public interface IPlayoutObserver
    {
        void Cue();
        void Cue(int index);
        void Cue(string guid);
        void Play();
        void Stop();
        void Pause();
        void Rewind();
        void FastForward();        
        void PlaySpeed(double speed);
        void SkipFrames(int frames);
        void Goto(double seconds);
        void Record();
        void SetStopAtEnd(bool value);
        void SetLoop(bool value);
    }   
}
