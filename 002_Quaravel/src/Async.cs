using System;
using System.Collections.Generic;

namespace Quaravel
{
    /// <summary>
    /// Deferred completion signal with no result. Completion happens at most once, and callbacks
    /// registered before it run in registration order on the thread that calls Complete.
    /// </summary>
    public class Async
    {
        private bool _completed;

        /// <summary>
        /// Callbacks to invoke, in sequence, once this object completes.
        /// </summary>
        private List<Action> _waitCallbacks = new List<Action>();

        /// <summary>
        /// Creates a new instance, to be completed by the backend.
        /// </summary>
        public Async()
        {
        }

        /// <summary>
        /// Creates a new instance that is already completed. This is used to seamlessly 
        /// proxy synchronous operations to the async interface, in cases of backends that 
        /// do not provide remote operations, and need to hide this fact.
        /// </summary>
        public static Async MakePrecompleted()
        {
            var result = new Async();
            result.Complete();

            return result;
        }

        /// <summary>
        /// Shorthand way of calling Async&lt;T&gt;.MakePrecompleted().
        /// </summary>
        public static Async<T> MakePrecompleted<T>(T result)
        {
            return Async<T>.MakePrecompleted(result);
        }

        /// <summary>
        /// Returns true if we are done waiting for this operation, otherwise false.
        /// </summary>
        public bool IsCompleted {
            get { return _completed; }
        }

        /// <summary>
        /// Can only be called by back-ends to inform the front-end that it has been 
        /// completed.
        /// </summary>
        public void Complete()
        {
            // Only the first call completes this object; later calls are ignored.
            if (_completed == false)
            {
                // The flag is set before callbacks run, so a callback that calls Wait on this
                // object is invoked immediately instead of being added to the list being iterated.
                _completed = true;

                if (_waitCallbacks != null)
                {
                    for (int callbackIndex = 0; callbackIndex < _waitCallbacks.Count; ++callbackIndex)
                    {
                        _waitCallbacks[callbackIndex].Invoke();
                    }

                    // The list is dropped after completion, and Wait never touches it again
                    // because IsCompleted is already true.
                    _waitCallbacks = null;
                }
            }
        }

        /// <summary>
        /// Waits until we are complete and calls the callback. Use this to implement 
        /// linear execution.
        /// 
        /// If you need several async operations to complete linearly, you should 
        /// chain them: async.Wait(a => a.Wait(b => b.Wait(c)));
        /// </summary>
        public void Wait(Action callback)
        {
            // Either call the callback now, if we are finished, or register it for later invocation
            if (_completed)
            {
                callback.Invoke();
            }
            else
            {
                // Callbacks are held strongly until completion, so an object that never completes
                // keeps every waiter alive.
                _waitCallbacks.Add(callback);
            }
        }

        /// <summary>
        /// Chain another async.
        /// </summary>
        public Async<TNewResult> Then<TNewResult>(Func<TNewResult> continuation)
        {
            // The proxy completes with the continuation's return value, and only after this object
            // completes.
            Async<TNewResult> proxy = new Async<TNewResult>();

            Wait (delegate {
                proxy.Complete(continuation.Invoke());
            });

            return proxy;
        }

        /// <summary>
        /// Calls the callback as soon as all async objects that are passed 
        /// in are completed.
        /// </summary>
        public static void WaitMultiple(IEnumerable<Async> asyncs, Action callback)
        {
            Group(asyncs).Wait(callback);
        }

        /// <summary>
        /// Create an async object that is completed when all of the async objects 
        /// in "asyncs" are completed.
        /// </summary>
        public static Async Group(IEnumerable<Async> asyncs)
        {
            return new AsyncGroupProxy(asyncs);
        }

        /// <summary>
        /// Calls the callback as soon as all async objects that are passed 
        /// in are completed. The results of all operations are stored in the order 
        /// operations were passed in, in the list that is passed to the callback.
        /// </summary>
        public static void WaitMultiple<T>(IEnumerable<Async<T>> asyncs, Action<List<T>> callback)
        {
            WaitMultiple(asyncs, callback, new List<T>());
        }

        /// <summary>
        /// Resolves the items in input order by waiting on one pending item at a time, so results
        /// line up with the order the items were passed in. With three items where only the second
        /// is pending, the first is stored, the method waits on the second, and then re-enters with
        /// the remaining list.
        /// </summary>
        static void WaitMultiple<T> (IEnumerable<Async<T>> asyncs, Action<List<T>> callback, List<T> results)
        {
            // A copy of the items still unhandled is taken up front, so the re-entrant call starts
            // from the first item not yet stored and never stores a result twice.
            List<Async<T>> asyncsLeft = new List<Async<T>>(asyncs);

            // Find the first async operation that isn't completed, then wait on that 
            // one, and try again when it's finished. (We have to check which ones are 
            // already completed in case the backend is able to determine results before 
            // we're done making calls to it. One example of this is caching.)
            foreach (Async<T> async in asyncs)
            {
                if (!async.IsCompleted)
                {
                    async.Wait(delegate {
                        // The same results list is passed through each re-entry so it accumulates
                        // across waits. An empty input invokes the callback at once with an empty
                        // list.
                        WaitMultiple(asyncsLeft, callback, results);
                    });
                    return;
                }

                // Store the result
                results.Add (async.Result);
                // Remove takes out only the first matching reference. If the same object appears
                // twice, one entry is left for the re-entrant call.
                asyncsLeft.Remove(async);
            }

            // All operations are checked
            callback.Invoke(results);
        }
    }

    /// <summary>
    /// Deferred value that completes at most once. Result holds default(TResult) until then, and
    /// callbacks receive the stored result in registration order.
    /// </summary>
    public class Async<TResult>
    {
        private TResult _result = default(TResult);
        private List<Action<TResult>> _waitCallbacks = new List<Action<TResult>>();

        /// <summary>
        /// Check if this async operation is completed.
        /// </summary>
        public bool IsCompleted { get; private set; }

        /// <summary>
        /// Creates a new instance that is already completed. This is used to seamlessly 
        /// proxy synchronous operations to the async interface, in cases of backends that 
        /// do not provide remote operations, and need to hide this fact.
        /// </summary>
        public static Async<TResult> MakePrecompleted(TResult synchronousResult)
        {
            var result = new Async<TResult>();
            result.Complete(synchronousResult);

            return result;
        }

        /// <summary>
        /// Get the result of this operation.
        /// </summary>
        public TResult Result {
            get { return _result; }
        }

        /// <summary>
        /// Completes this instance with the given result, unless it is already 
        /// completed, and returns this instance.
        /// </summary>
        public Async<TResult> Complete(TResult result) 
        {
            if (IsCompleted == false) {
                _result = result;
                // The result is stored before IsCompleted is set, so a callback that reads Result
                // or calls Wait during dispatch sees the final value.
                IsCompleted = true;

                if (_waitCallbacks != null) {
                    for (int callbackIndex = 0; callbackIndex < _waitCallbacks.Count; ++callbackIndex) {
                        _waitCallbacks[callbackIndex].Invoke (_result);
                    }

                    _waitCallbacks = null;
                }
            }

            return this;
        }

        /// <summary>
        /// Set a callback to be called once we are complete.
        /// </summary>
        public void Wait(Action<TResult> callback)
        {
            // Either call the callback now, if we are finished, or register it for later invocation
            if (IsCompleted)
            {
                callback.Invoke(_result);
            }
            else
            {
                _waitCallbacks.Add (callback);
            }
        }

        /// <summary>
        /// Chain an async to begin when we're done with this one. The continuation 
        /// is an Action that takes the Result of this operation as the first member 
        /// of the Action.
        /// </summary>
        public Async Then(Action<TResult> continuation)
        {
            Async proxy = new Async();

            // The proxy completes only after the continuation returns. An exception thrown by the
            // continuation leaves the proxy incomplete.
            Wait (delegate(TResult v) {
                continuation(v);
                proxy.Complete();
            });

            return proxy;
        }

        /// <summary>
        /// Chain another async to begin when we're done with this one. The continuation 
        /// is a Func that takes the Result of this operation as the first member of
        /// the Func, and results in the type that we will return.
        /// </summary>
        public Async<TNewResult> Then<TNewResult>(Func<TResult, TNewResult> continuation)
        {
            Async<TNewResult> proxy = new Async<TNewResult>();

            Wait (delegate(TResult v) {
                proxy.Complete (continuation.Invoke (v));
            });

            return proxy;
        }

        /// <summary>
        /// Chain another async to begin when we're done with this one. The continuation 
        /// is a Func that takes the Result of this operation as the first member of
        /// the Func, and results in an Async member.
        /// </summary>
        public Async Then(Func<TResult, Async> continuation)
        {
            Async proxy = new Async();

            // Completion follows the inner async that the continuation returns. A null return
            // would throw inside this callback.
            Wait (delegate(TResult v) {
                (continuation.Invoke (v))
                    .Wait(new Action(proxy.Complete));
            });

            return proxy;
        }

        /// <summary>
        /// Chain another async to begin when we're done with this one. The continuation 
        /// is a Func that takes the Result of this operation as the first member of
        /// the Func, and results in an Async&lt;T&gt; member.
        /// </summary>
        public Async<TNewResult> Then<TNewResult>(Func<TResult, Async<TNewResult>> continuation)
        {
            Async<TNewResult> proxy = new Async<TNewResult>();

            // Flattens the nested async, so the proxy carries the inner operation's result rather
            // than the inner async object.
            Wait (delegate(TResult v) {
                (continuation.Invoke (v))
                    .Wait(delegate(TNewResult asyncResult) {
                        proxy.Complete (asyncResult);
                    });
            });

            return proxy;
        }
    }

    /// <summary>
    /// Completes once every member has completed. An empty input completes immediately in the
    /// constructor.
    /// </summary>
    internal class AsyncGroupProxy : Async
    {
        List<Async> _asyncs;

        /// <summary>
        /// Create an async object that completes when all the given async objects complete.
        /// </summary>
        public AsyncGroupProxy(IEnumerable<Async> asyncs)
        {
            _asyncs = new List<Async>(asyncs);
            if (_asyncs.Count == 0)
            {
                // Can't wait for nothing
                Complete();
            }
            else
            {
                // Start waiting for all async operations
                for (int i = 0; i < _asyncs.Count; ++i)
                {
                    // A member that is already complete runs CheckCompletion synchronously here.
                    // The scan in CheckCompletion finds later members still pending, so the group
                    // cannot complete early.
                    _asyncs[i].Wait(CheckCompletion);
                }
            }
        }

        /// <summary>
        /// Check if all our internal async operations are complete, if so, we're done.
        /// </summary>
        private void CheckCompletion()
        {
            // This runs once per member completion, so completing n members costs O(n²) checks.
            // The repeat Complete call at the end is ignored.
            for (int i = 0; i < _asyncs.Count; ++i)
            {
                if (!_asyncs[i].IsCompleted)
                {
                    return;
                }
            }
            Complete();
        }
    }
}
