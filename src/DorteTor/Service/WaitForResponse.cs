/*
 * Base handle for a pending server call, holding the result code and lists of parameterless
 * callbacks to run after success or error. Code 1000 means success and any other value means an
 * error. The chaining methods only add callbacks and return this, while the generic subclass runs
 * them.
 */
using System.Collections.Generic;
using System;
using BaseFrame;

namespace DorteTor.Service
{
    public class WaitForResponse : BaseFrame.WaitForTask
    {
        public int code;
        
        protected readonly List<Action> _onSuccessContinueWithCallback;
        protected readonly List<Action> _onErrorContinueWithCallback;
        
        public WaitForResponse()
            : base(true)
        {
            _onSuccessContinueWithCallback = ListPool<Action>.Get();
            _onErrorContinueWithCallback = ListPool<Action>.Get();
        }
        
        public bool IsSuccess() { return code == 1000; }
        public bool IsError() { return (code != 1000); }
        public WaitForResponse OnSuccessContinueWith(Action callback)
        {
            _onSuccessContinueWithCallback.Add(callback);
            return this;
        }

        public WaitForResponse OnErrorContinueWith(Action callback)
        {
            _onErrorContinueWithCallback.Add(callback);
            return this;
        }
    }
}
