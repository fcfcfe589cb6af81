/*
 * One track of the jingle machine: its slot, file path and play state.
 */
namespace OxygenEngine.Model.Sources
{
    public class AudioTrack
    {
        public AudioTrack(int id, string path)
        {
            this.ID = id;
            this.Path = path;
            this.State = string.IsNullOrEmpty(path) ? TrackState.no_media : TrackState.ready;
        }

        public int ID { get; private set; }

        public string Path { get; private set; }

        public TrackState State { get; set; }

        public override string ToString()
        {
            return this.Path;
        }
    }
}
