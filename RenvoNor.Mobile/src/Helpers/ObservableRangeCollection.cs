/*
 * Extends ObservableCollection so a batch of items can be added, removed or swapped with one
 * change notification instead of one per item. Items are written directly into the inner Items
 * list, which raises no events, and then Count, the indexer and the collection change are
 * announced once. ReplaceRange clears and reloads through AddRange's Reset path, and Replace is a
 * one-item ReplaceRange.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace RenvoNor.Mobile.Helpers
{
    public class ObservableRangeCollection<T> : ObservableCollection<T>
    {
        public ObservableRangeCollection() : base() { }
        public ObservableRangeCollection(IEnumerable<T> collection) : base(collection) { }

        public void AddRange(
            IEnumerable<T> collection,
            NotifyCollectionChangedAction notificationMode = NotifyCollectionChangedAction.Add)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));

            // Guards against the collection being changed from inside a handler of its own
            // CollectionChanged notification.
            CheckReentrancy();
            if (notificationMode == NotifyCollectionChangedAction.Reset)
            {
                foreach (var i in collection)
                    Items.Add(i);

                OnPropertyChanged(new PropertyChangedEventArgs("Count"));
                OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
                OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                return;
            }

            // Example: with 3 items already present, adding 2 raises one Add event carrying both
            // items at start index 3.
            int startIndex = Count;
            // The sequence is materialized once so the event reports exactly the items added; a
            // List<T> argument is used as is without copying.
            var changedItems = collection is List<T> ? (List<T>)collection : new List<T>(collection);
            foreach (var i in changedItems)
                Items.Add(i);

            OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, changedItems, startIndex));
        }

        public void RemoveRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));

            // Items.Remove drops only the first equal match for each entry and ignores absent
            // ones; a Reset is raised even if nothing was removed, with no Count or Item[]
            // notification.
            foreach (var i in collection)
                Items.Remove(i);

            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Replace(T item)
            => ReplaceRange(new T[] { item });

        public void ReplaceRange(IEnumerable<T> collection)
        {
            if (collection == null)
                throw new ArgumentNullException(nameof(collection));

            // Clearing the inner list raises nothing by itself; the single Reset raised by
            // AddRange covers both the clear and the reload.
            Items.Clear();
            AddRange(collection, NotifyCollectionChangedAction.Reset);
        }
    }
}
