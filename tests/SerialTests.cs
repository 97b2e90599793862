using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

/// <summary>ComConnect on a real pty pair made by socat; the testhost preloads the modem-line shim (stubs/serial).</summary>
public class SerialTests
{
    /// <summary>A socat pty pair: the port end A for ComConnect, the peer end B for the test.</summary>
    sealed class Pty : IDisposable
    {
        public readonly string A, B;
        Process mSocat;
        FileStream mPeer;

        public Pty()
        {
            App.Start();
            string dir = Path.Combine(App.Data, "pty-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            A = Path.Combine(dir, "a");
            B = Path.Combine(dir, "b");
        }

        public Pty Open()
        {
            mSocat = Process.Start(new ProcessStartInfo("socat", "pty,raw,echo=0,link=" + A + " pty,raw,echo=0,link=" + B) { UseShellExecute = false });
            for (int i = 0; i < 500 && !(File.Exists(A) && File.Exists(B)); i++) Thread.Sleep(10);
            mPeer = new FileStream(B, FileMode.Open, FileAccess.ReadWrite);
            return this;
        }

        public void Write(params byte[] bytes) { mPeer.Write(bytes, 0, bytes.Length); mPeer.Flush(); }

        public byte[] Read(int count)
        {
            Task<byte[]> read = Task.Run(() =>
            {
                byte[] buffer = new byte[count];
                for (int n = 0; n < count;) n += mPeer.Read(buffer, n, count - n);
                return buffer;
            });
            Assert.True(read.Wait(5000), "the peer read nothing");
            return read.Result;
        }

        /// <summary>Hangs up: a read still pending on a port closed before (Mono does not end it) wakes and ends.</summary>
        public void Dispose()
        {
            if (mPeer != null) mPeer.Dispose();
            if (mSocat != null && !mSocat.HasExited) { mSocat.Kill(); mSocat.WaitForExit(); }
        }
    }

    /// <summary>Runs frames (the reader thread works in real time) until done, at most 5 s of frames.</summary>
    static void Until(Func<bool> done)
    {
        for (int i = 0; i < 300 && !done(); i++) { StandInPlayer.Frames(1); Thread.Sleep(10); }
    }

    /// <summary>A link as its callers make one; each received message goes into got as "01-02".</summary>
    static ComConnect Com(string port, List<string> got, bool relink = false, bool lengthHead = true)
    {
        return new ComConnect(port, 9600, (p, d, bytes) => got.Add(BitConverter.ToString(bytes)), relink, lengthHead, 3, "FF");
    }

    [Fact]
    public void LengthFramedMessagesArriveWholeAndSentBytesGetTheLengthInFront()
    {
        using (Pty pty = new Pty().Open())
        {
            List<string> got = new List<string>();
            int connected = 0;
            ComConnect com = Com(pty.A, got);
            com.addConnectSuccessEvent(p => connected++);
            com.startConnect();
            GameController.getInstance.addComConnect(com);

            pty.Write(3);
            Until(() => connected == 1);
            Assert.Equal(1, connected);
            Assert.Empty(got);

            pty.Write(0, 0, 0, 1, 2, 3, 2, 0, 0, 0, 4, 5);
            Until(() => got.Count == 2);
            StandInPlayer.Frames(5);
            Assert.Equal(new[] { "01-02-03", "04-05" }, got);
            Assert.Equal(1, connected);

            com.sendBytes(new byte[] { 9, 8 });
            StandInPlayer.Frames(1);
            Assert.Equal("02-00-00-00-09-08", BitConverter.ToString(pty.Read(6)));

            // many messages queued at once reach the port whole and in their order, with threads to spare
            ThreadPool.SetMinThreads(16, 16);
            for (int i = 0; i < 200; i++) com.sendBytes(new byte[] { (byte)i });
            Task<byte[]> read = Task.Run(() => pty.Read(1000));
            Until(() => read.IsCompleted);
            for (int i = 0; i < 200; i++) Assert.Equal("01-00-00-00-" + i.ToString("X2"), BitConverter.ToString(read.Result, i * 5, 5));
            GameController.getInstance.stopComConnect(com);
        }
    }

    [Fact]
    public void HeadByteFramesAreCutAtTheThresholdAndAHeadByteRestartsAFrame()
    {
        using (Pty pty = new Pty().Open())
        {
            List<string> got = new List<string>();
            ComConnect com = Com(pty.A, got, false, false);
            com.startConnect();
            GameController.getInstance.addComConnect(com);

            pty.Write(0xFF, 1, 2, 0xFF, 1, 0xFF, 2, 3);
            Until(() => got.Count == 2);
            StandInPlayer.Frames(5);
            Assert.Equal(new[] { "FF-01-02", "FF-02-03" }, got);
            GameController.getInstance.stopComConnect(com);
        }
    }

    [Fact]
    public void AMissingPortOrTenSilentSecondsFailAndRelinkAndStopCloses()
    {
        using (Pty pty = new Pty())
        {
            List<SerialPort> opened = new List<SerialPort>();
            int failed = 0;
            ComConnect com = Com(pty.A, new List<string>(), true);
            com.addConnectFailEvent(p => failed++);
            com.addConnectSuccessEvent(p => opened.Add(p));
            com.startConnect();
            GameController.getInstance.addComConnect(com);

            // The port cannot be opened: each frame reports it and tries again.
            StandInPlayer.Frames(3);
            Assert.Equal(3, failed);

            pty.Open();
            StandInPlayer.Frames(2);
            pty.Write(1);
            Until(() => opened.Count == 1);
            Assert.Single(opened);
            int before = failed;

            // A byte came in the first 10 s, none in the next 10 s: one failure, then the port is opened again.
            StandInPlayer.Seconds(15);
            Assert.Equal(before, failed);
            StandInPlayer.Seconds(6);
            Assert.Equal(before + 1, failed);
            Assert.False(opened[0].IsOpen);

            pty.Write(2);
            Until(() => opened.Count == 2);
            Assert.True(opened[1].IsOpen);
            GameController.getInstance.stopComConnect(com);
            Assert.False(opened[1].IsOpen);
        }
    }
}
