// Stand-in for the Aliyun OSS client: the "server" is a storage root folder on this machine
// (buckets are sub-folders, object keys relative file paths); it never touches the network.
using System;
using System.IO;
using Aliyun.OSS.Common;

namespace Aliyun.OSS.Util
{
    // the namespace a script imports (nothing in it is used)
    public static class OssUtils { }
}

namespace Aliyun.OSS.Common
{
    public class OssException : Exception
    {
        public string ErrorCode { get; }
        public string RequestId { get; }
        public string HostId { get; }

        public OssException(string errorCode, string message, string hostId) : base(message)
        {
            ErrorCode = errorCode;
            RequestId = Guid.NewGuid().ToString("N").ToUpperInvariant();
            HostId = hostId;
        }
    }
}

namespace Aliyun.OSS
{
    public class Bucket
    {
        public string Name { get; }

        public Bucket(string name)
        {
            Name = name;
        }
    }

    public class PutObjectResult
    {
    }

    public class OssObject
    {
        public Stream Content { get; }

        public OssObject(Stream content)
        {
            Content = content;
        }
    }

    public class OssClient
    {
        private readonly string mRoot;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            // The endpoint is used as a local storage folder and both keys are ignored. The real
            // client treats the endpoint as a service address and signs every request with the
            // keys.
            mRoot = endpoint;
        }

        public bool DoesBucketExist(string bucketName)
        {
            return Directory.Exists(BucketPath(bucketName));
        }

        public Bucket CreateBucket(string bucketName)
        {
            Directory.CreateDirectory(BucketPath(bucketName));
            return new Bucket(bucketName);
        }

        public PutObjectResult PutObject(string bucketName, string key, string fileToUpload)
        {
            string path = ObjectPath(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(fileToUpload, path, true);
            return new PutObjectResult();
        }

        public OssObject GetObject(string bucketName, string key)
        {
            string path = ObjectPath(bucketName, key);
            if (!File.Exists(path))
                throw new OssException("NoSuchKey", "The specified key does not exist: " + key, mRoot);
            return new OssObject(File.OpenRead(path));
        }

        public bool DoesObjectExist(string bucketName, string key)
        {
            return File.Exists(ObjectPath(bucketName, key));
        }

        // Every call goes through here: no storage root means the server cannot be reached.
        private string BucketPath(string bucketName)
        {
            if (!Directory.Exists(mRoot))
                throw new OssException("ConnectionFailure", "Cannot reach the storage at " + mRoot, mRoot);
            return Path.Combine(mRoot, bucketName);
        }

        private string ObjectPath(string bucketName, string key)
        {
            string bucket = BucketPath(bucketName);
            if (!Directory.Exists(bucket))
                throw new OssException("NoSuchBucket", "The specified bucket does not exist: " + bucketName, mRoot);
            return Path.Combine(bucket, key.Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
