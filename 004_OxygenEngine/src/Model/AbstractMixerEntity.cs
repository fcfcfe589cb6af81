/*
 * Base for mixer entities: holds a name and guid that raise PropertyChanged when they change, plus
 * engine-side enable and hide flags that are kept out of JSON. Setters skip unchanged values, so
 * listeners only hear real changes, and EnabledByEngine also drives Enabled. Two entities count as
 * the same when both guid and name match.
 */
using OxygenProxy.Models.Interfaces;

using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;

using OxygenEngine.Plugins;
using OxygenProxy;


namespace OxygenEngine.Model {
    public abstract class AbstractMixerEntity : INotifyPropertyChanged, IMixerEntity {
        /// <summary>
        /// Raised with the setter's property name by NotifyPropertyChanged; only Name, Guid and
        /// EnabledByEngine raise it.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;


        protected string name = string.Empty;
        protected string guid = string.Empty;
        protected bool enabledByEngine = true;
        protected bool enabled = true;
        protected bool hidden_removeAfterTalkshowMerge = false;


        [Browsable(false)]
        public virtual string Name {
            get => name;
            set {
                // Equals on the current value short-circuits repeat assignments, so
                // PropertyChanged fires only on a real change.
                if (name.Equals( value))
                    return;

                name = value;
                NotifyPropertyChanged();
            }
        }


        [Browsable(false)]
        public string Guid {
            get => guid;
            set {
                if (guid.Equals( value))
                    return;

                guid = value;
                NotifyPropertyChanged();
            }
        }


        [Browsable(false)]
        [JsonIgnore]
        public virtual bool EnabledByEngine {
            get => enabledByEngine;
            set {
                if (enabledByEngine.Equals( value))
                    return;

                enabledByEngine = value;
                enabled = value; // Also set the enabled value, otherwise there would be differences in endpoints
                NotifyPropertyChanged();
            }
        }


        [Browsable(false)]
        [JsonIgnore]
        public virtual bool Enabled {
            get => enabled;
            set {
                if (enabled.Equals( value))
                    return;

                enabled = value;

                // do NOT notify about property changed because this involves no change in the data model
                // i.e. its kind of "not saved in the settings, just in the engine"
            }
        }


        [Browsable(false)]
        [JsonIgnore]
        public virtual bool Hidden_RemoveAfterTalkshowMerge {
            // Reads true either when the flag was set or when the entity is disabled, so disabling
            // an entity hides it without touching the stored flag.
            get => hidden_removeAfterTalkshowMerge || !Enabled;
            set {
                if (hidden_removeAfterTalkshowMerge.Equals( value))
                    return;

                hidden_removeAfterTalkshowMerge = value;

                // do NOT notify about property changed because this involves no change in the data model
                // i.e. its kind of "not saved in the settings, just in the engine"
            }
        }


        /// <summary>
        /// Evaluates this instance against the <see cref="entity"/>.
        /// </summary>
        /// <returns><value>True</value> if they do match; otherwise, <value>false</value>..</returns>
        public virtual bool CompareTo(IMixerEntity entity ) {
            // Guid is checked first, then Name, both with ordinal string equality; any other state
            // is ignored, so two entities with equal guid and name match even if their enable
            // flags differ.
            if ( this.Guid != entity.Guid )
                return false; // guids are not equal, thus the <see cref="IMixerEntity"/> is not the target entity
            else if ( this.Name != entity.Name )
                return false; // names are not equal, thus the <see cref="IMixerEntity"/> is not the target entity
            else
                return true;
        }


        public override string ToString() {
            return this.name;
        }


        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters call this with no
        /// argument.
        /// </summary>
        protected void NotifyPropertyChanged( [CallerMemberName] string propertyName = "" ) {
            this.PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }
    }
}
