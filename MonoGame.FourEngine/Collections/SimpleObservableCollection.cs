/*
 * A List-backed collection that calls an add callback before each item is stored and a remove
 * callback before each removal, including once per item on Clear. Either callback may be null.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MonoGame.FourEngine.Collections
{
    public class SimpleObservableCollection<T> : ICollection<T>
    {
        public int Count
        {
            get { return _impl.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        private List<T> _impl = new List<T>( );
        private Action<T> _onAdd;
        private Action<T> _onRemove;

        public SimpleObservableCollection( Action<T> onAdd, Action<T> onRemove )
        {
            _onAdd = onAdd;
            _onRemove = onRemove;
        }

        public void Add( T item )
        {
            // The callback runs before the item is stored, so an exception from it leaves the item
            // out; duplicates are allowed.
            _onAdd?.Invoke( item );

            _impl.Add( item );
        }

        public bool Remove( T item )
        {
            // The callback runs before the search, so it fires even when the item is absent and
            // false is returned.
            _onRemove?.Invoke( item );

            return _impl.Remove( item );
        }

        public void Clear( )
        {
            // The list is emptied only after every callback has run.
            foreach ( T t in _impl )
                _onRemove?.Invoke( t );

            _impl.Clear( );
        }

        public bool Contains( T item )
        {
            return _impl.Contains( item );
        }

        public void CopyTo( T[] array, int arrayIndex )
        {
            _impl.CopyTo( array, arrayIndex );
        }

        public IEnumerator<T> GetEnumerator( )
        {
            return _impl.GetEnumerator( );
        }

        IEnumerator IEnumerable.GetEnumerator( )
        {
            return _impl.GetEnumerator( );
        }
    }
}
