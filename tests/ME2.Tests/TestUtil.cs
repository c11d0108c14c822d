using System.Reflection;

namespace RALVIRIX.ME2.Tests
{
    /// <summary>Reads a form's private designer fields by name.</summary>
    internal static class TestUtil
    {
        public static T Find<T>(object owner, string field)
        {
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(owner);
        }
    }
}
