/*
 * Wraps an OSS client built from an endpoint and key pair, and offers bucket and object calls that
 * catch exceptions and log them instead of throwing. Each object method puts a fixed folder and
 * the build-target path from DLABTool in front of the given name. As a result, uploads, downloads
 * and existence checks for the same name resolve to the same key. On failure a caller gets false
 * or nothing is done.
 */
using Aliyun.OSS;
using Aliyun.OSS.Common;
using System;
using System.IO;

public class DLOssTransmiter
{
	private OssClient mOssClient;

	public DLOssTransmiter(string _endPoint, string _accessKeyID, string _accessKeySecret)
	{
		this.mOssClient = new OssClient(_endPoint, _accessKeyID, _accessKeySecret);
	}

	public bool isBucketExist(string _bucketName)
	{
		// Stays false when the call throws, so a failed query looks the same as a missing bucket.
		bool result = false;
		try
		{
			result = this.mOssClient.DoesBucketExist(_bucketName);
		}
		catch (OssException ex)
		{
			MHDebug.LogError(string.Format("查询存储空间失败 code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
				ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId));
		}
		catch (Exception ex)
		{
			MHDebug.LogError("查询存储空间失败:" + ex.Message);
		}
		return result;
	}

	public void createBucket(string _bucketName)
	{
		try
		{
			Bucket bucket = this.mOssClient.CreateBucket(_bucketName);
			MHDebug.LogError("创建存储空间成功:" + bucket.Name);
		}
		catch (Exception ex)
		{
			MHDebug.LogError("创建存储空间失败:" + ex.Message);
		}
	}

	public void putObject(string _bucketName, string _objName, string _fileName)
	{
		// The parts are joined directly with no separator added: the fixed folder, then the
		// build-target path, then the given name.
		_objName = "driveLine/robotVehicle/" + DLABTool.GetBuildTargetPath() + _objName;
		try
		{
			this.mOssClient.PutObject(_bucketName, _objName, _fileName);
			MHDebug.LogError("上传文件成功:" + _fileName);
		}
		catch (OssException ex)
		{
			MHDebug.LogError(string.Format("上传文件失败 error code: {0}; Error info: {1}. \nRequestID:{2}\tHostID:{3}",
				ex.ErrorCode, ex.Message, ex.RequestId, ex.HostId));
		}
		catch (Exception ex)
		{
			MHDebug.LogError("上传文件失败:" + ex.Message);
		}
	}

	public void getObject(string _bucketName, string _objName, string _fileName)
	{
		_objName = "driveLine/robotVehicle/" + DLABTool.GetBuildTargetPath() + _objName;
		try
		{
			OssObject ossObject = this.mOssClient.GetObject(_bucketName, _objName);
			using (Stream content = ossObject.Content)
			{
				byte[] buffer = new byte[1024];
				// FileMode.Create truncates any existing file at _fileName. The stream is closed
				// even if reading throws.
				using (FileStream fileStream = File.Open(_fileName, FileMode.Create))
				{
					int count;
					// Copies the response in 1024-byte chunks until Read returns 0, and writes
					// only the number of bytes each read returned.
					while ((count = content.Read(buffer, 0, 1024)) != 0)
					{
						fileStream.Write(buffer, 0, count);
					}
					fileStream.Close();
				}
			}
			MHDebug.LogError("下载文件成功:" + _fileName);
		}
		catch (Exception ex)
		{
			MHDebug.LogError("下载文件失败:" + ex.Message);
		}
	}

	public bool isObjectExist(string _bucketName, string _objName)
	{
		_objName = "driveLine/robotVehicle/" + DLABTool.GetBuildTargetPath() + _objName;
		bool result = false;
		try
		{
			result = this.mOssClient.DoesObjectExist(_bucketName, _objName);
		}
		catch (Exception ex)
		{
			MHDebug.LogError("查询对象失败:" + ex.Message);
		}
		return result;
	}
}
