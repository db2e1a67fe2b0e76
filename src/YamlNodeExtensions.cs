/*
 * Extension methods that read typed values from a YAML mapping node by key, returning defaults
 * instead of failing when a key is missing or its value is unusable. Lookups go through GetNode,
 * which wraps any exception in one whose message names the key. Scalar reads build on GetNode, and
 * the numeric parsers first strip a quote string from the value.
 */
using System;
using System.Globalization;
using YamlDotNet.RepresentationModel;

internal static partial class YamlNodeExtensions
{
    internal static bool HasNonEmptyValue(this YamlMappingNode node, string key)
    {
        string value = GetScalarValue(node, key);
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        // Null, blank, or equal to a lookup sentinel string all count as empty.
        return value != StringLookup.Get(28647);
    }

    internal static byte ParseByte(this YamlMappingNode node, string key)
    {
        byte value;
        // Missing or unparseable values give 0. Byte and int parsing use the current culture,
        // while ParseFloat uses the invariant culture and accepts thousands separators.
        if (!byte.TryParse(GetUnquotedValue(node, key), out value))
        {
            return 0;
        }

        return value;
    }

    internal static float ParseFloat(this YamlMappingNode node, string key)
    {
        float value;
        if (!float.TryParse(GetUnquotedValue(node, key), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out value))
        {
            return 0f;
        }

        return value;
    }

    internal static int ParseInt(this YamlMappingNode node, string key)
    {
        int value;
        if (!int.TryParse(GetUnquotedValue(node, key), out value))
        {
            return 0;
        }

        return value;
    }

    internal static YamlSequenceNode GetSequenceNode(this YamlMappingNode node, string key)
    {
        // A missing key or a child of another node type yields a new empty node, so callers can
        // chain lookups without null checks.
        return GetNode<YamlSequenceNode>(node, key) ?? new YamlSequenceNode();
    }

    internal static YamlMappingNode GetMappingNode(this YamlMappingNode node, string key)
    {
        return GetNode<YamlMappingNode>(node, key) ?? new YamlMappingNode();
    }

    private static T GetNode<T>(YamlMappingNode node, string key) where T : YamlNode
    {
        return GetNode(node, key) as T;
    }

    private static YamlNode GetNode(this YamlMappingNode node, string key)
    {
        try
        {
            YamlNode child;
            // Keys are matched as scalar nodes, so only children stored under a scalar key with
            // that text are found.
            if (!node.Children.TryGetValue(new YamlScalarNode(key), out child))
            {
                return null;
            }

            return child;
        }
        catch (Exception ex)
        {
            throw new Exception(StringLookup.Get(20063) + key, ex);
        }
    }

    private static string GetUnquotedValue(this YamlMappingNode node, string key)
    {
        string value = GetScalarValue(node, key);
        if (value == null)
        {
            return null;
        }

        // If the value starts or ends with the lookup string, every occurrence of it is removed,
        // including any inside the value.
        if (value.StartsWith(StringLookup.Get(29369)) || value.EndsWith(StringLookup.Get(29369)))
        {
            value = value.Replace(StringLookup.Get(29369), string.Empty);
        }

        return value;
    }

    internal static string GetString(this YamlMappingNode node, string key)
    {
        return GetScalarValue(node, key);
    }

    private static string GetScalarValue(this YamlMappingNode node, string key)
    {
        try
        {
            // Null when the key is missing or its child is not a scalar.
            YamlScalarNode scalar = GetNode(node, key) as YamlScalarNode;
            if (scalar != null)
            {
                return scalar.Value;
            }

            return null;
        }
        catch (Exception ex)
        {
            throw new Exception(StringLookup.Get(20063) + key, ex);
        }
    }
}
