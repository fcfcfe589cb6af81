using Newtonsoft.Json;
using OxygenProxy.Models.Interfaces;
using System.Collections.Generic;

namespace OxygenProxy.Common
{
    /// <summary>
    /// One entry of the API menu tree: a folder named by a [Path] element, or an object of the mixer.
    /// FullPath joins the names from the root with '\', as PathAttribute.FullPath does.
    /// </summary>
    public class Node
    {
        public const char PathSeparator = '\\';

        public Node(string name, string text, string command, object instance)
        {
            this.Name = name;
            this.Text = text;
            this.TextExtra = string.Empty;
            this.Command = command;
            this.Instance = instance;
            this.Nodes = new List<Node>();
            this.RefreshFullPath();
        }

        public string Name { get; private set; }

        public string Text { get; private set; }

        /// <summary>
        /// The user's name for the object, when it differs from Text.
        /// </summary>
        public string TextExtra { get; set; }

        public string FullPath { get; private set; }

        /// <summary>
        /// API key of the object the node stands for (for example ".FaderChannels.1"); null for a folder.
        /// </summary>
        public string Command { get; internal set; }

        public bool Enabled { get; private set; } = true;

        public List<Node> Nodes { get; private set; }

        [JsonIgnore]
        public Node Parent { get; private set; }

        [JsonIgnore]
        public object Instance { get; internal set; }

        public Node Add(Node node)
        {
            node.Parent = this;
            this.Nodes.Add(node);
            node.RefreshFullPath();
            return node;
        }

        /// <summary>
        /// Reads the path and the enabled state of this node and of all below it anew.
        /// </summary>
        public void RefreshFullPath()
        {
            this.FullPath = this.Parent == null ? this.Name : this.Parent.FullPath + PathSeparator + this.Name;

            IMixerEntity entity = this.Instance as IMixerEntity;
            if (entity != null)
                this.Enabled = entity.Enabled;

            foreach (Node n in this.Nodes)
                n.RefreshFullPath();
        }
    }
}
