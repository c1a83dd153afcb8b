/*
 * Typed handle for one request, adding callbacks that receive the response context as R. Success
 * stores the code and context, then runs the typed success callbacks and after them the
 * continuation callbacks, each list in the order it was filled; Error does the same with the error
 * lists but keeps no context.
 */
using System;
using System.Collections.Generic;
using BaseFrame;

namespace DorteTor.Service
{
    public class WaitForResponse<T, R> : WaitForResponse
        where T : ProtocolServiceBase
        where R : ResponseContextBase
    {
        private readonly List<Action<R>> _onComplete;
        private readonly List<Action<R>> _onError;
        private R _responseContext;
        
        public WaitForResponse()
        {
            _onComplete = ListPool<Action<R>>.Get();
            _onError = ListPool<Action<R>>.Get();
        }
        
        public WaitForResponse<T, R> OnSuccess(Action<R> callback)
        {
            _onComplete.Add(callback);
            return this;
        }

        public WaitForResponse<T, R> OnError(Action<R> callback)
        {
            _onError.Add(callback);
            return this;
        }

        public void Success(ResponseContextBase value)
        {
            this.code = value.code;
            // The cast throws if the value is not an R.
            this._responseContext = (R)value;
            this._onComplete.ForEach(x => x.CallSafe((R)value));
            this._onSuccessContinueWithCallback.ForEach(x => x.CallSafe());
        }
        
        public void Error(ResponseContextBase value)
        {
            this.code = value.code;
            this._onError.ForEach(x => x.CallSafe((R)value));
            this._onErrorContinueWithCallback.ForEach(x => x.CallSafe());
        }

        public bool HasErrorCallback()
        {
            return _onError.Count > 0;
        }
        
        /// <summary>
        /// Returns null until Success has run, and stays null after an Error.
        /// </summary>
        public R GetResponseContext()
        {
            return _responseContext;
        }
    }
}
