using YamlDotNet.RepresentationModel;

internal static partial class YamlNodeExtensions
{
    private static T bcu<T>(YamlMappingNode node, string key) where T : YamlNode
    {
        return GetNode(node, key) as T;
    }
}
