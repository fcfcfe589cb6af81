/*
 * Keeps one numbered equalizer snapshot with a name, a saved flag and EqSettings, and lets it be
 * filled from another snapshot or tested for equality against any ISnapShotContainer.
 */
namespace OxygenEngine.Model
{
    public class EqSnapShotContainer : ISnapShotContainer
    {
        public OxygenEngine.Model.Eq.EqSettings Eq;

        public EqSnapShotContainer(int id)
        {
            this.Name = id.ToString();
            this.Eq = new OxygenEngine.Model.Eq.EqSettings();
        }

        public void CopyFrom(EqSnapShotContainer container)
        {
            if (container == null)
                return;

            Name = container.Name;
            Saved = container.Saved;

            // The source's Eq is assigned directly rather than copied field by field.
            this.Eq = container.Eq;
        }

        public virtual bool CompareTo(ISnapShotContainer obj)
        {
            if (obj == null)
                return false;
            if (!(obj is EqSnapShotContainer))
                return false;

            EqSnapShotContainer tobj = obj as EqSnapShotContainer;

            // The name is always compared here, so equal settings under different names are
            // reported as different.
            if (tobj.Name != Name)
                return false;
            if (tobj.Saved != Saved)
                return false;
            if (!this.Eq.CompareTo(tobj.Eq))
                return false;

            return true;
        }

        public bool Saved { get; set; }
        public string Name { get; set; }
    }
}
