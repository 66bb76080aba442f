// Stand-in for the welnoRen mail engine: its late-bound access to the properties of an object it
// hands out (through IDispatch for a COM object, reflection for any other).
using System;
using System.Reflection;
using System.Runtime.InteropServices;

namespace welnoRenClient
{
    public sealed class DispObject : IDisposable
    {
        private const BindingFlags Instance = BindingFlags.Public | BindingFlags.Instance;

        private object _target;

        public DispObject(object target)
        {
            _target = target;
        }

        public object GetProperty(string name, object[] args)
        {
            return _target.GetType().InvokeMember(name, BindingFlags.GetProperty | Instance, null, _target, args);
        }

        public void SetProperty(string name, object[] args)
        {
            _target.GetType().InvokeMember(name, BindingFlags.SetProperty | Instance, null, _target, args);
        }

        public void Dispose()
        {
            if (_target != null && Marshal.IsComObject(_target))
                Marshal.ReleaseComObject(_target);
            _target = null;
        }
    }
}
