using System;
using System.IO;
using System.Text;
using UnityEngine;
using System.Globalization;

/// <summary>
/// 通用工具：JSON 解析、十六进制与字节转换、文件读取。
/// </summary>
public static class MHTool
{
    /// <summary>
    /// JSON 文本解析成 Hashtable / ArrayList / string / long / double / bool / null。
    /// </summary>
    public static object jsonDecode(string _text)
    {
        return MiniJSON.Json.Deserialize(_text);
    }

    //全屏
    public static void setFullScreen()
    {
        Screen.fullScreen = true;
    }

    /// <summary>
    /// 每两个十六进制字符一个字节，例如 "FF01" → {0xFF, 0x01}。
    /// </summary>
    public static byte[] hexStringToByteArray(string _hexStr)
    {
        byte[] _bytes = new byte[_hexStr.Length / 2];
        for (int i = 0; i < _bytes.Length; i++)
        {
            _bytes[i] = Convert.ToByte(_hexStr.Substring(i * 2, 2), 16);
        }
        return _bytes;
    }

    /// <summary>
    /// 从 _offset 开始取 _length 个字节，每个字节写成两个大写十六进制字符。
    /// </summary>
    public static string byteArrayToHexString(byte[] _bytes, int _offset, int _length)
    {
        StringBuilder _builder = new StringBuilder(_length * 2);
        for (int i = _offset; i < _offset + _length; i++)
        {
            _builder.Append(_bytes[i].ToString("X2"));
        }
        return _builder.ToString();
    }

    //4字节长度头，与 byteArrayToInt 同一字节序
    public static byte[] intToByteArray(int _value)
    {
        return BitConverter.GetBytes(_value);
    }

    public static int byteArrayToInt(byte[] _bytes)
    {
        return BitConverter.ToInt32(_bytes, 0);
    }

    /// <summary>
    /// 地面上的点 (x, 0, z)，x 与 z 取自 _arr[_ix] 与 _arr[_iz]。
    /// </summary>
    public static Vector3 StringToVector3(string[] _arr, int _ix, int _iz)
    {
        return new Vector3(float.Parse(_arr[_ix], CultureInfo.InvariantCulture), 0, float.Parse(_arr[_iz], CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// 读取文件全文；文件不存在时返回 null。
    /// </summary>
    public static string readFileWithPath(string _path)
    {
        if (!File.Exists(_path))
        {
            return null;
        }
        return File.ReadAllText(_path);
    }
}
