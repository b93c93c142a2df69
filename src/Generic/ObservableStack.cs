/*
 * Wraps a Stack<T> and raises CollectionChanged after every Push and Pop, so a bound view can
 * follow it; enumeration comes straight from the inner stack, top element first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

namespace KLboxInbetriebnahme.Generic
{
    /// <summary>
    /// Stapel, der seine Änderungen meldet. Die Aufzählung beginnt mit dem obersten Element,
    /// First() ist also dasselbe wie Peek().
    /// </summary>
    public class ObservableStack<T> : IEnumerable<T>, INotifyCollectionChanged
    {
        private readonly Stack<T> _stack = new Stack<T>();

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public int Count
        {
            get { return _stack.Count; }
        }

        public void Push(T item)
        {
            _stack.Push(item);
            // Index 0 matches the enumeration order: the pushed item is now the first element a
            // listener sees.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, 0));
        }

        public T Pop()
        {
            // On an empty stack Stack<T>.Pop throws InvalidOperationException before any event is
            // raised.
            T item = _stack.Pop();
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, 0));
            return item;
        }

        public T Peek()
        {
            return _stack.Peek();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _stack.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        protected void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The delegate is copied first, so it cannot become null between the check and the
            // call.
            NotifyCollectionChangedEventHandler handler = CollectionChanged;
            if (handler != null) handler(this, e);
        }
    }
}
