using Skyless.Assets.Code.Skyless.Utilities;
using Skyless.Assets.Code.Skyless.Utilities.Serialization;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
    /// <summary>
    /// Keeps one value of T as JSON in the data folder, in a file named after T. Get gives the
    /// default of T while nothing has been saved.
    /// </summary>
    public class JsonFileStorage<T> : IStorage<T>
    {
        private readonly IFileHelper _fileHelper;
        private readonly IJsonSerializer _serializer;

        public JsonFileStorage(IFileHelper fileHelper, IJsonSerializer serializer)
        {
            _fileHelper = fileHelper;
            _serializer = serializer;
        }

        private string LocalPath
        {
            get { return typeof(T).Name + _serializer.FileExtension; }
        }

        public void Save(T item)
        {
            _fileHelper.SaveTextFile(_serializer.Serialize(item), LocalPath);
        }

        public T Get()
        {
            return _fileHelper.FileOrDirectoryExists(LocalPath) ? _serializer.Deserialize<T>(_fileHelper.ReadTextFile(LocalPath)) : default(T);
        }
    }
}
