using System.Reflection;

namespace Tests
{
    // Reaches the private members of the forms under test, as their own event handlers do.
    static class Private
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public;

        public static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, All).GetValue(target);

        public static object Call(object target, string name, params object[] args) =>
            target.GetType().GetMethod(name, All).Invoke(target, args);
    }
}
