namespace Skyless.Assets.Code.Skyless.Utilities.Serialization
{
    /// <summary>
    /// Declares generic JSON conversion to and from strings and to and from a stream at a path, and
    /// reports its file extension.
    /// </summary>
    public interface IJsonSerializer
    {
        string Serialize<T>(T data);

        T Deserialize<T>(string json);

        T DeserializeFromStream<T>(string path);

        void SerializeToStream<T>(string path, T data);

        string FileExtension { get; }
    }
}
