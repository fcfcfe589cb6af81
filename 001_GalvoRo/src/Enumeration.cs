/*
 * Base for class-based enumerations whose values are public static fields of the derived type,
 * each with an integer Id and a display Name. GetAll collects those fields by reflection, and
 * GetFromId picks one by Id. Ordering uses only the Id, and equality uses the Id plus the runtime
 * type.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace GalvoRo
{
    public abstract class Enumeration : IComparable
    {
        public string Name { get; private set; }

        public int Id { get; private set; }

        protected Enumeration(int id, string name)
        {
            Id = id;
            Name = name;
        }

        public override string ToString() => Name;

        /// <summary>
        /// DeclaredOnly limits this to fields declared on T itself; Cast throws if any public
        /// static field there isn't a T.
        /// </summary>
        public static IEnumerable<T> GetAll<T>() where T : Enumeration =>
            typeof(T).GetFields(BindingFlags.Public |
                                BindingFlags.DeclaredOnly |
                                BindingFlags.Static)
                     .Select(f => f.GetValue(null))
                     .Cast<T>();


        /// <summary>
        /// Returns null when no value has the given Id.
        /// </summary>
        public static T GetFromId<T>(int id) where T : Enumeration =>
            GetAll<T>().FirstOrDefault(x => x.Id == id);


        public override bool Equals(object obj)
        {
            if (obj is Enumeration otherValue)
            {
                var typeMatches = GetType().Equals(obj.GetType());
                var valueMatches = Id.Equals(otherValue.Id);

                return typeMatches && valueMatches;
            }

            return false;
        }

        /// <summary>
        /// A non-Enumeration argument throws InvalidCastException, and null throws
        /// NullReferenceException.
        /// </summary>
        public int CompareTo(object other) => Id.CompareTo(((Enumeration)other).Id);
    }

   
}
