// Stand-in for Easy Save 2's ES2Types writers (plugin not available here): one JSON rule for every saved type.
// Written: public fields and public read/write properties. Left out: engine object references
// (assets, sprites) and anti-cheat values; the game re-resolves and rebuilds those after loading
// (Storage.Load, UI_EquipementSlot.Load).
using System;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace ES2Types
{
    public static class ValueWriter
    {
        public static readonly JsonSerializerOptions Options = new JsonSerializerOptions
        {
            IncludeFields = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { Trim } },
        };

        static void Trim(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            for (int i = info.Properties.Count - 1; i >= 0; i--)
            {
                JsonPropertyInfo p = info.Properties[i];
                bool readOnlyProperty = p.AttributeProvider is PropertyInfo && p.Set == null;
                if (readOnlyProperty || Skipped(p.PropertyType)) info.Properties.RemoveAt(i);
            }
        }

        static bool Skipped(Type t)
        {
            while (t.IsArray) t = t.GetElementType();
            return typeof(UnityEngine.Object).IsAssignableFrom(t)
                || (t.Namespace ?? "").StartsWith("CodeStage", StringComparison.Ordinal);
        }
    }
}
