/*
 * Walks mixer objects by reflection in two ways, both filtered by GetApiProperties and both
 * reading collections through IsCollection and GetItems. GetProperties flattens every API property
 * below an object into a dictionary by key. A reference set stops shared objects from being walked
 * again below their first place, and an ancestor stack stops cycles. TryGetPropertyCommands first
 * builds the Node tree from [Path] properties. It then walks that finished tree and makes a
 * PropertyCommand for each value property of each node that carries an instance and a key, asking
 * each command for its range. Split and Concat read and write the Separator-joined list format.
 */
using OxygenProxy.Attributes;
using OxygenUpdater;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace OxygenProxy.Common
{
    /// <summary>
    /// Finds the API of a mixer object by reflection. Every public property gets a key made of the property
    /// names from the mixer down, joined by '.', with the index or key of collection items (for example
    /// ".FaderChannels.1.Gain"). The menu tree follows the [Path] tags of the properties; properties that the
    /// product ignores ([OxygenIgnore]) or that the API must not show ([WcfIgnore]) are left out.
    /// Lists of values are joined with Separator.
    /// </summary>
    public static class ReflectionHelper
    {
        #region Nested types

        /// <summary>
        /// Compares by identity, and RuntimeHelpers.GetHashCode ignores any GetHashCode override,
        /// so the visited set cannot merge two distinct model objects that compare equal.
        /// </summary>
        private class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                return RuntimeHelpers.GetHashCode(obj);
            }
        }

        #endregion

        #region Constants

        public static readonly string Separator = ";";

        /// <summary>
        /// Joins the property names of an API key.
        /// </summary>
        public const string PathSeparator = ".";

        #endregion

        #region Lists

        /// <summary>
        /// A null or empty value gives an empty array, where string.Split on "" would give one
        /// empty item.
        /// </summary>
        public static string[] Split(string value, StringSplitOptions options)
        {
            if (string.IsNullOrEmpty(value))
                return new string[0];

            return value.Split(new string[] { Separator }, options);
        }

        /// <summary>
        /// Splits a list written with a Separator after each item, keeping empty items.
        /// </summary>
        public static string[] Split(string value)
        {
            // Only one trailing Separator is removed. For example, "a;b;" becomes "a;b" and then
            // {"a","b"}, while ";;" becomes ";" and then {"",""}.
            if (!string.IsNullOrEmpty(value) && value.EndsWith(Separator))
                value = value.Substring(0, value.Length - Separator.Length);

            return Split(value, StringSplitOptions.None);
        }

        public static string Concat(IEnumerable<string> values)
        {
            // A null sequence gives "", which Split turns back into an empty array.
            return values == null ? string.Empty : string.Join(Separator, values);
        }

        #endregion

        #region Attributes

        public static string GetPropertyDisplayNameAttributeValue(Type type)
        {
            if (type == null)
                return string.Empty;

            // Falls back to the type's own name when no DisplayNameAttribute is found on the type
            // or its bases.
            DisplayNameAttribute att = type.GetCustomAttribute<DisplayNameAttribute>(true);
            return att == null ? type.Name : att.DisplayName;
        }

        #endregion

        #region API keys

        /// <summary>
        /// Every property below obj, by API key; fullPath is the key of obj itself.
        /// </summary>
        public static Dictionary<string, MixerPropertyInfo> GetProperties(Product product, object obj, string fullPath = "")
        {
            // A null object gives null rather than an empty dictionary.
            if (obj == null)
                return null;

            Dictionary<string, MixerPropertyInfo> result = new Dictionary<string, MixerPropertyInfo>();
            // The root starts as both visited and an ancestor, so a property pointing back at it
            // adds only its key and is not walked.
            HashSet<object> visited = new HashSet<object>(new ReferenceComparer()) { obj };
            CollectProperties(product, obj, fullPath ?? string.Empty, result, visited, new List<object>() { obj }, true);
            return result;
        }

        #endregion

        #region Menu tree

        public static bool TryGetPropertyCommands(object mixer, Product product, out Node root, out PropertyCommands commands)
        {
            root = null;
            commands = null;

            if (mixer == null)
                return false;

            // The root has an empty Command, so keys below it begin with the separator, such as
            // ".FaderChannels". Because the Command is empty and not null, the mixer's own value
            // properties also become commands.
            root = new Node(PathAttribute.Root, PathAttribute.Root, string.Empty, mixer);
            AddNodes(root, mixer, string.Empty, product);
            // Commands are read from the nodes, so the tree must be complete first.
            commands = GetPropertyCommands(root, mixer, product);
            return true;
        }

        public static PropertyCommands GetPropertyCommands(object mixer, Product product)
        {
            Node root;
            PropertyCommands commands;
            // For a null mixer the result is null.
            TryGetPropertyCommands(mixer, product, out root, out commands);
            return commands;
        }

        /// <summary>
        /// The commands of node and of all nodes below it, with their ranges.
        /// </summary>
        public static PropertyCommands GetPropertyCommands(Node node, object entity, Product product)
        {
            if (node == null)
                return null;

            // Climbs to the top node, so every command's Root is the tree's top instance even when
            // only a subtree is asked for.
            Node top = node;
            while (top.Parent != null)
                top = top.Parent;

            PropertyCommands commands = new PropertyCommands();
            AddPropertyCommands(commands, node, top.Instance, product);
            return commands;
        }

        /// <summary>
        /// Adds below parent the nodes of the [Path]-tagged properties of entity, whose API key is fullPath.
        /// </summary>
        public static void AddNodes(Node parent, object entity, string fullPath, Product product)
        {
            // The entity is its own first ancestor, so a property that returns the entity adds no
            // node below it.
            AddNodes(parent, entity, fullPath, product, new List<object>() { entity });
        }

        public static Node FindNodeFromFullPath(Node node, string fullPath)
        {
            // Search is depth-first, parent before children, and returns the first match.
            return FindNode(node, n => string.Equals(n.FullPath, fullPath));
        }

        public static Node FindFirstNodeByParent(Node node, object parent)
        {
            if (parent == null)
                return null;

            // Matches by identity on Instance, so the first node in depth-first order showing that
            // object wins.
            return FindNode(node, n => ReferenceEquals(n.Instance, parent));
        }

        /// <summary>
        /// The range that the property's type converter gives for the object that holds it, or an empty one.
        /// </summary>
        public static PropertyRangeValues GetRangeValues(PropertyInfo pi, object root, object instance)
        {
            PropertyRangeValues values = PropertyRangeValues.Empty;
            if (pi == null)
                return values;

            try
            {
                // TypeDescriptor reports the TypeConverter set on the property. Only a converter
                // that implements IRangeValueConverter can give a range.
                PropertyDescriptor pd = TypeDescriptor.GetProperties(pi.DeclaringType)[pi.Name];
                IRangeValueConverter converter = pd == null ? null : pd.Converter as IRangeValueConverter;

                PropertyRangeValues range;
                // A false return or a null range keeps the empty range.
                if (converter != null && converter.GetRange(pi, root, instance, out range) && range != null)
                    values = range;
            }
            catch (Exception)
            {
                // A converter that throws leaves the command with an empty range, and Refresh does
                // not propagate the exception.
                values = PropertyRangeValues.Empty;
            }

            return values;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Each object is walked fully once, where it is first met. An object met again (the same source in
        /// Sources and in SourcesMicrophone, the GPIO settings under Mixer.GPIOSettings and under a source's
        /// GPIOController) gets its keys there too, but what lies below it is walked only where it was not
        /// walked before, so shared objects cannot multiply the walk.
        /// </summary>
        private static void CollectProperties(Product product, object obj, string path, Dictionary<string, MixerPropertyInfo> result, HashSet<object> visited, List<object> ancestors, bool firstVisit)
        {
            foreach (PropertyInfo pi in GetApiProperties(obj.GetType(), product))
            {
                // For example, path ".FaderChannels.1" with property Gain gives
                // ".FaderChannels.1.Gain".
                string key = path + PathSeparator + pi.Name;
                // The first registration of a key is kept, and later paths reaching the same key
                // do not replace it.
                if (!result.ContainsKey(key))
                    result.Add(key, new MixerPropertyInfo(obj, pi));

                // Value-typed properties are leaves. Write-only properties get a key but nothing
                // below them is walked.
                if (!pi.CanRead || IsValue(pi.PropertyType))
                    continue;

                object value = GetValue(pi, obj);
                if (value == null)
                    continue;

                if (IsCollection(value))
                {
                    foreach (KeyValuePair<string, object> item in GetItems(value))
                    {
                        // Items that are not model objects, such as strings or numbers, get no
                        // keys of their own. An item that is already on the current chain is
                        // skipped to break cycles.
                        if (!IsModelObject(item.Value) || ancestors.Contains(item.Value))
                            continue;

                        // HashSet.Add returns false for an object already walked elsewhere. The
                        // item is still entered when its holder is on its own first visit, so its
                        // keys appear under this path too. Passing false then keeps objects below
                        // it that were already walked from being walked again.
                        bool itemFirstVisit = visited.Add(item.Value);
                        if (itemFirstVisit || firstVisit)
                            CollectChildProperties(product, item.Value, key + PathSeparator + item.Key, result, visited, ancestors, itemFirstVisit);
                    }
                }
                else if (IsModelObject(value) && !ancestors.Contains(value))
                {
                    bool valueFirstVisit = visited.Add(value);
                    if (valueFirstVisit || firstVisit)
                        CollectChildProperties(product, value, key, result, visited, ancestors, valueFirstVisit);
                }
            }
        }

        private static void CollectChildProperties(Product product, object obj, string path, Dictionary<string, MixerPropertyInfo> result, HashSet<object> visited, List<object> ancestors, bool firstVisit)
        {
            // Pushed before the recursion and popped after it, so ancestors holds only the chain
            // from the root to the current object.
            ancestors.Add(obj);
            CollectProperties(product, obj, path, result, visited, ancestors, firstVisit);
            ancestors.RemoveAt(ancestors.Count - 1);
        }

        private static void AddNodes(Node parent, object entity, string fullPath, Product product, List<object> ancestors)
        {
            if (parent == null || entity == null)
                return;

            foreach (PropertyInfo pi in GetApiProperties(entity.GetType(), product))
            {
                // Only one [Path] tag per property is used, and properties without one get no node
                // here.
                PathAttribute path = pi.GetCustomAttributes(typeof(PathAttribute), true).OfType<PathAttribute>().LastOrDefault();
                if (path == null || !pi.CanRead)
                    continue;

                object value = GetValue(pi, entity);
                if (value == null)
                    continue;

                // Missing folders on the path are created on demand.
                Node folder = GetFolder(parent, path.Path);
                string key = fullPath + PathSeparator + pi.Name;

                // Each item becomes a node keyed by its index or dictionary key, such as
                // ".FaderChannels.1".
                if (IsCollection(value))
                {
                    foreach (KeyValuePair<string, object> item in GetItems(value))
                        AddItemNode(folder, item.Value, key + PathSeparator + item.Key, item.Key, product, ancestors);
                }
                else if (folder.Instance == null)
                {
                    // The first single object placed in an empty folder becomes the folder itself,
                    // carrying the key and properties. A later object with the same [Path] finds
                    // the Instance set and becomes a child node instead.
                    folder.Instance = value;
                    folder.Command = key;
                    AddChildNodes(folder, value, key, product, ancestors);
                }
                else
                {
                    AddItemNode(folder, value, key, pi.Name, product, ancestors);
                }
            }
        }

        private static void AddItemNode(Node folder, object item, string key, string defaultName, Product product, List<object> ancestors)
        {
            // An item gets no node when it is on the current chain, when its type is tagged
            // [PathIgnore], or when its type is ignored for this product.
            if (item == null || ancestors.Contains(item) || item.GetType().IsDefined(typeof(PathIgnoreAttribute), true) || IsIgnored(item.GetType(), product))
                return;

            // A [Path] tag on the item's type moves it to that folder, resolved from the current
            // folder or from the top when it begins with Root.
            PathAttribute typePath = item.GetType().GetCustomAttributes(typeof(PathAttribute), true).OfType<PathAttribute>().LastOrDefault();
            if (typePath != null)
                folder = GetFolder(folder, typePath.Path);

            string name = GetNodeName(item, defaultName);
            // Add sets Parent and FullPath before the children are added, so their paths are built
            // from the right prefix.
            Node node = folder.Add(new Node(name, name, key, item));
            AddChildNodes(node, item, key, product, ancestors);
        }

        private static void AddChildNodes(Node node, object value, string key, Product product, List<object> ancestors)
        {
            // An object already on the chain adds no children, which stops self-referencing models
            // from recursing without end.
            if (ancestors.Contains(value))
                return;

            ancestors.Add(value);
            AddNodes(node, value, key, product, ancestors);
            ancestors.RemoveAt(ancestors.Count - 1);
        }

        private static void AddPropertyCommands(PropertyCommands commands, Node node, object root, Product product)
        {
            // Folders made by GetFolder have a null Command and Instance and produce no commands,
            // but their children are still visited.
            if (node.Instance != null && node.Command != null)
            {
                foreach (PropertyInfo pi in GetApiProperties(node.Instance.GetType(), product))
                {
                    // Only leaf values become commands, and [Path] properties are shown as nodes
                    // instead.
                    if (!IsValue(pi.PropertyType) || pi.IsDefined(typeof(PathAttribute), true))
                        continue;

                    BrowsableAttribute browsable = pi.GetCustomAttribute<BrowsableAttribute>(true);
                    // [Browsable(false)] keeps a property out of the menu even though it still has
                    // an API key.
                    if (browsable != null && !browsable.Browsable)
                        continue;

                    // The key joins with '.', while Path is the node's FullPath joined with '\'.
                    PropertyCommand command = new PropertyCommand(node.Command + PathSeparator + pi.Name, node.FullPath, pi, node.Instance, root);
                    command.Refresh();
                    commands.Add(command);
                }
            }

            foreach (Node n in node.Nodes)
                AddPropertyCommands(commands, n, root, product);
        }

        private static Node GetFolder(Node parent, string[] path)
        {
            Node folder = parent;
            if (path == null)
                return folder;

            int start = 0;
            // A leading Root resolves from the top of the tree, so {Root, "Sources"} gives
            // top\Sources from any starting node.
            if (path.Length > 0 && path[0] == PathAttribute.Root)
            {
                while (folder.Parent != null)
                    folder = folder.Parent;
                start = 1;
            }

            for (int i = start; i < path.Length; i++)
            {
                Node next = folder.Nodes.FirstOrDefault(n => n.Name == path[i]);
                // Existing children are reused by Name, so properties with the same [Path] share
                // one folder.
                folder = next ?? folder.Add(new Node(path[i], path[i], null, null));
            }

            return folder;
        }

        private static Node FindNode(Node node, Func<Node, bool> match)
        {
            if (node == null)
                return null;

            if (match(node))
                return node;

            foreach (Node n in node.Nodes)
            {
                Node found = FindNode(n, match);
                if (found != null)
                    return found;
            }

            return null;
        }

        /// <summary>
        /// The member named by [PathDisplayMember], else DisplayName, else Name, else defaultName.
        /// </summary>
        private static string GetNodeName(object item, string defaultName)
        {
            PathDisplayMemberAttribute member = item.GetType().GetCustomAttribute<PathDisplayMemberAttribute>(true);
            // [PathDisplayMember] replaces both default names rather than being tried before them.
            string[] names = member != null ? new string[] { member.Member } : new string[] { "DisplayName", "Name" };

            foreach (string name in names)
            {
                PropertyInfo pi = item.GetType().GetProperty(name);
                // Indexers are skipped, and a getter that throws counts as having no name.
                object value = pi == null || pi.GetIndexParameters().Length > 0 ? null : GetValue(pi, item);
                if (value != null && !string.IsNullOrEmpty(value.ToString()))
                    return value.ToString();
            }

            return defaultName;
        }

        private static IEnumerable<PropertyInfo> GetApiProperties(Type type, Product product)
        {
            // Indexers are left out because they cannot be read with a null index.
            return type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(pi => pi.GetIndexParameters().Length == 0 && !IsIgnored(pi, product));
        }

        private static bool IsIgnored(MemberInfo member, Product product)
        {
            // [WcfIgnore] always hides a member, while [OxygenIgnore] hides it only when
            // IsIgnorable is true for the given product.
            if (member.IsDefined(typeof(WcfIgnoreAttribute), true))
                return true;

            return member.GetCustomAttributes(typeof(OxygenIgnoreAttribute), true).OfType<OxygenIgnoreAttribute>().Any(a => a.IsIgnorable(product));
        }

        private static object GetValue(PropertyInfo pi, object obj)
        {
            try
            {
                // A getter that throws reads as null, which the walks treat as an absent value.
                return pi.GetValue(obj, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A type whose value is the end of a key: numbers, text, enums, dates and the framework's own structs.
        /// </summary>
        private static bool IsValue(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            // For example, int?, Guid, DateTime and TimeSpan are values, while a struct from
            // another namespace is treated as an object.
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || (type.IsValueType && IsFrameworkType(type));
        }

        private static bool IsModelObject(object value)
        {
            if (value == null)
                return false;

            Type type = value.GetType();
            // Delegates are not walked.
            return !IsValue(type) && !IsFrameworkType(type) && !typeof(Delegate).IsAssignableFrom(type);
        }

        private static bool IsFrameworkType(Type type)
        {
            string ns = type.Namespace ?? string.Empty;
            // An exact "System" or the prefix "System." is required, so a namespace such as
            // "SystemX" is not matched.
            return ns == "System" || ns.StartsWith("System.") || ns.StartsWith("Microsoft.") || ns.StartsWith("Newtonsoft.");
        }

        private static bool IsCollection(object value)
        {
            // Only IDictionary and IList are read as collections, so other enumerables are not
            // walked item by item.
            return value is IDictionary || value is IList;
        }

        private static IEnumerable<KeyValuePair<string, object>> GetItems(object value)
        {
            List<KeyValuePair<string, object>> items = new List<KeyValuePair<string, object>>();

            try
            {
                IDictionary dictionary = value as IDictionary;
                if (dictionary != null)
                {
                    // Dictionary keys become key segments through ToString.
                    foreach (DictionaryEntry entry in dictionary)
                        items.Add(new KeyValuePair<string, object>(entry.Key.ToString(), entry.Value));
                }
                else
                {
                    IList list = (IList)value;
                    // List items are numbered from 0, so the first fader is ".FaderChannels.0".
                    for (int i = 0; i < list.Count; i++)
                        items.Add(new KeyValuePair<string, object>(i.ToString(), list[i]));
                }
            }
            catch (InvalidOperationException)
            {
                // the collection changed while it was read: the items read so far are kept
            }

            // The list is a snapshot, so callers never enumerate the live collection.
            return items;
        }

        #endregion
    }
}
