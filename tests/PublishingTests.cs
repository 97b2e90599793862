/*
 * Packs a sample prefab with LZMA and unpacks it back byte for byte, then uploads the packed file
 * to a server folder, fetches it again and writes and reads a version record. The second test
 * fetches a bundle by its server key through a fresh ABResourceControl, which unpacks and loads
 * it. Both tests work on a copy of the server folder. The statics they repoint (mEND_POINT,
 * persistentDataPath, mJSON_ROBOT) are put back in finally blocks, so later tests see them as they
 * were.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The tools that pack, upload and fetch the asset server's objects.</summary>
public class PublishingTests
{
    [Fact]
    public void PackUploadFetchAndVersionRecords()
    {
        App.Start();
        string dir = LoadingTests.CopyOfServer("publish"), source = Path.Combine(App.Sample, "site_1.prefab");
        string packed = Path.Combine(dir, "site_1.zip"), fetched = Path.Combine(dir, "fetched.zip"), back = Path.Combine(dir, "back.prefab");
        DLABTool.CompressFileLZMA(source, packed);
        DLABTool.DecompressFileLZMA(packed, back);
        Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(back));

        string endPoint = MHConstant.mEND_POINT;
        // DLResourceTransmiter is made after this line, so it sees the empty folder as its end
        // point, and the upload lands there and not in the copied server.
        MHConstant.mEND_POINT = Path.Combine(dir, "new-server");
        Directory.CreateDirectory(MHConstant.mEND_POINT);
        try
        {
            DLResourceTransmiter server = new DLResourceTransmiter(DLResourceTransmiter.TransmitType.OSS);
            // The key is absent before the upload, so the later True proves that uploadFile wrote
            // it.
            Assert.False(server.isFileExist("abs/site_1_2.zip"));
            server.uploadFile("abs/site_1_2.zip", packed);
            Assert.True(server.isFileExist("abs/site_1_2.zip"));
            server.downLoadFile("abs/site_1_2.zip", fetched);
            Assert.Equal(File.ReadAllBytes(packed), File.ReadAllBytes(fetched));
        }
        finally { MHConstant.mEND_POINT = endPoint; }

        string versions = Path.Combine(dir, "versions.json");
        // A record made from version 1 and written with 2 and 2 must read back with OSS holding
        // only 2 and History holding 1 then 2.
        File.WriteAllText(versions, VersionController.writeJson(VersionController.creat("1"), "2", "2"));
        Assert.Contains("\"OSS\"", VersionController.getJson(versions));
        Assert.Equal(new[] { 2 }, VersionController.returnVersion(versions, "OSS"));
        Assert.Equal(new[] { 1, 2 }, VersionController.returnVersion(versions, "History"));
    }

    [Fact]
    public void BundleByItsServerKeyIsFetchedUnpackedAndLoaded()
    {
        App.Start();
        string dir = LoadingTests.CopyOfServer("by-url"), data = Application.persistentDataPath, endPoint = MHConstant.mEND_POINT;
        // The robot table is kept and restored in finally, so whatever the load leaves in it does
        // not reach later tests.
        Hashtable robot = DataControl.getInstance.mJSON_ROBOT;
        Application.persistentDataPath = Path.Combine(dir, "data");
        Directory.CreateDirectory(Application.persistentDataPath);
        MHConstant.mEND_POINT = Path.Combine(dir, "oss");
        try
        {
            // a control of its own: the program's one stays without a server
            ABResourceControl control = (ABResourceControl)Activator.CreateInstance(typeof(ABResourceControl), true);
            control.init();
            GameObject site = control.loadAssetBundleResByUrl("driveLine/robotVehicle/Android/abs/Site_2.unity3d") as GameObject;
            Assert.Equal("site_2", site.name);
            // The key names Site_2 with a capital letter, yet the fetched file is kept under the
            // lower-case name with version 1 appended.
            Assert.True(File.Exists(Path.Combine(dir, "data/site_2_1.unity3d")));
            // A key with no file on the server gives null and does not throw.
            Assert.Null(control.loadAssetBundleResByUrl("driveLine/robotVehicle/Android/abs/site_9.unity3d"));
        }
        finally
        {
            Application.persistentDataPath = data;
            MHConstant.mEND_POINT = endPoint;
            DataControl.getInstance.mJSON_ROBOT = robot;
        }
    }
}
