/*
 * A set that can also stand for a complement. While the inverse flag is on, the stored HashSet
 * holds the excluded items rather than the included ones, so Fill yields the set of everything.
 * Each operation is turned into HashSet operations on the stored items. Count and enumeration
 * throw while the set is inverted, because an unbounded set has no size or listing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace dalraRa.BAAddBusinessListings
{
    internal class Set<T> : IEnumerable<T>
    {
        private HashSet<T> set = new HashSet<T>();
        /// <summary>
        /// When true, set lists excluded items; Fill turns it on and Clear turns it off.
        /// </summary>
        private bool inverse = false;

        #region Properties

        public int Count
        {
            get
            {
                if (inverse)
                    throw new InvalidOperationException("The size of inversed set is underfined");

                return set.Count;
            }
        }

        public bool IsEmpty
        {
            get
            {
                return !inverse && set.Count == 0;
            }
        }

        public bool IsInversed
        {
            get
            {
                return inverse;
            }
        }

        #endregion

        #region Operations

        public void Add(T item)
        {
            if (inverse)
                set.Remove(item);
            else
                set.Add(item);
        }

        public void Clear()
        {
            inverse = false;
            set.Clear();
        }

        public bool Contains(T item)
        {
            // XOR flips membership for an inverted set: after Fill then Remove(x), set is {x}, so
            // Contains(x) is true ^ true = false.
            return set.Contains(item) ^ inverse;
        }

        public void ExceptWith(Set<T> other)
        {
            // A minus B equals the complement of (complement of A union B), so the flag is flipped
            // on both sides of UnionWith.
            inverse = !inverse;
            UnionWith(other);
            inverse = !inverse;
        }

        public void Fill()
        {
            inverse = true;
            set.Clear();
        }

        public void UnionWith(Set<T> other)
        {
            if (inverse == other.inverse)
            {
                // When both are inverted, a union excludes only the items excluded by both, which
                // is the intersection of the stored sets.
                if (inverse)
                    set.IntersectWith(other.set);
                else
                    set.UnionWith(other.set);
            }
            else
            {
                if (other.inverse)
                {
                    // The result excludes only other's excluded items that this lacks: this={1}
                    // and other excluding {1,2} give a stored {2}, inverted.
                    set.SymmetricExceptWith(other.set);
                    set.IntersectWith(other.set);
                    inverse = true;
                }
                else
                {
                    // This is inverted and other is not, so the items other holds are no longer
                    // excluded.
                    set.ExceptWith(other.set);
                }
            }
        }

        public void Remove(T item)
        {
            if (inverse)
                set.Add(item);
            else
                set.Remove(item);
        }

        #endregion

        #region IEnumerable<T> Members

        public IEnumerator<T> GetEnumerator()
        {
            if (inverse)
                throw new InvalidOperationException("Cannot enumerate the inversed set");

            return set.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
