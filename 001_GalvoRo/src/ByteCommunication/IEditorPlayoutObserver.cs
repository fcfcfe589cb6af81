/*
 * Playout observer that adds editor actions: mark in, mark out, preview and review.
 */
namespace GalvoRo.ByteCommunication
{
    public interface IEditorPlayoutObserver : IPlayoutObserver    
    {
        void MarkIn();
        void MarkOut();
        void Preview();
        void Review();
    }
}
