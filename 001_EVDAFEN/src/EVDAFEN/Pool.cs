/*
 * Generic pool that keeps spare objects in a list and hands out the most recently stored one
 * first. It calls the creator only when the list is empty and taking from an empty pool is
 * allowed. Balance is takes minus recycles, which is the number of objects currently handed out,
 * including ones created on demand.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EVDAFEN
{
    public class Pool<T> : IPool<T> where T : class
    {
        Func<T> _creator;
        bool _allowTakingWhenEmpty;
        List<T> _storage = new List<T>();
        int _balanceCounter;

        public Pool(Func<T> pCreator, int pInitialCount = 0, bool pAllowTakingWhenEmpty = true)
        {
            if (pCreator == null)
                throw new ArgumentNullException("pCreator");
            if (pInitialCount < 0)
                throw new ArgumentOutOfRangeException("pInitialCount", "Initial count cannot be negative");

            _creator = pCreator;
            _allowTakingWhenEmpty = pAllowTakingWhenEmpty;
            // Example: an initial count of 3 reserves room for three objects and calls the creator
            // three times up front.
            _storage.Capacity = pInitialCount;
            while (_storage.Count < pInitialCount)
            {
                _storage.Add(_creator());
            }
        }

        public int Balance
        {
            get { return _balanceCounter; }
        }

        public int Count
        {
            get { return _storage.Count; }
        }

        public bool IsEmpty
        {
            get { return Count == 0; }
        }

        public bool CanTake
        {
            get { return _allowTakingWhenEmpty || !IsEmpty; }
        }

        public T Take()
        {
            if (IsEmpty)
            {
                if (_allowTakingWhenEmpty)
                {
                    _balanceCounter++;
                    return _creator();
                }

                // When taking from an empty pool is not allowed, the caller gets null; CanTake
                // reports this in advance.
                return null;
            }

            var last = _storage[_storage.Count - 1];
            _storage.RemoveAt(_storage.Count - 1);
            _balanceCounter++;
            return last;
        }

        public void Recycle(T pObject)
        {
            // Checks for a repeat with a linear scan by reference, so the cost grows with the
            // number stored. A repeat is logged and ignored, and Balance stays unchanged.
            foreach (var stored in _storage)
            {
                if (ReferenceEquals(stored, pObject))
                {
                    Debug.LogError("double-recycled object");
                    return;
                }
            }

            _storage.Add(pObject);
            _balanceCounter--;
        }
    }
}
