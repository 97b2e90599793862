/*
 * Manages one serial-port link: it opens the port, reads it one byte at a time on a background
 * delegate, and turns those bytes into messages. Messages are split either by a 4-byte length
 * prefix or by a byte count that starts at a header byte. Background threads never call user
 * callbacks directly; they set boolean flags and fill queues. listenerMessage, polled from the
 * main loop, turns those flags into callbacks and starts queued writes. A timer watchdog re-arms
 * itself while bytes keep arriving and reports a connection failure after a silent period, which
 * with auto relink closes and reopens the port.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;

public class ComConnect {

	//异步接收委托
	delegate void AsyncReceive();

	//异步发送委托
	public delegate void AsyncSend(byte[] _data);
	
	//连接失败委托
	public delegate void ConnectFailEvent(SerialPort _serialPort);
	//连接成功委托
	public delegate void ConnectSuccessEvent(SerialPort _serialPort);
	//接受数据委托
	public delegate void ReceiveEvent(SerialPort _serialPort ,ComData _comData, byte[] _receiveBytes);
	//接受数据失败委托
	public delegate void ReceiveFailEvent(SerialPort _serialPort);
	//发送数据失败委托
	public delegate void SendFailEvent(SerialPort _serialPort);
	//发送数据成功委托
	public delegate void SendSuccessEvent(SerialPort _serialPort);
	
	//连接失败事件
	event ConnectFailEvent mConnectFailEvent;
	//连接成功事件
	event ConnectSuccessEvent mConnectSuccessEvent;
	//收到数据事件
	event ReceiveEvent mReceiveEvent;
	//收到数据失败事件
	event ReceiveFailEvent mReceiveFailEvent;
	//发送数据失败事件
	event SendFailEvent mSendFailEvent;
	//发送数据成功事件
	event SendSuccessEvent mSendSuccessEvent;
	
	/// <summary>
	/// Created anew by each startConnect and disposed by closeConnect; it is null before the first
	/// connect and after releaseRes.
	/// </summary>
	SerialPort mSerialPort;
	//Com通信数据
	ComData mComData;

	//是否是自动连接
	bool mIfAutoReLink;

	//超时检测定时
	TimerTask mOutTimerTask;
	
	//是否第一次连接
	bool mIfFirsConnect;
	//是否第一次断开连接
	bool mIfFirsDisConnect;
	
	//是否已经建立连接
	bool mIfConnect;
	//是否连接是否超时
	bool mIfTimeOut;
	//超时时间
	float mTIME_OUT_SECONDS = 10;
	
	//连接失败事件需要执行
	bool mIfConnectFailEvent;
	//连接成功事件需要执行
	bool mIfConnectSuccessEvent;
	//接收失败事件需要执行
	bool mIfReceiveFailEvent;

	//将要发送数据的队列
	Queue<byte[]> mSendBytesQueue;
	//正在进行的异步发送
	IAsyncResult mSendResult;
	//发送数据异常事件需要执行
	bool mIfSendFailEvent;
	//发送数据成功事件需要执行
	bool mIfSendSuccessEvent;
	
	//是否使用处理黏包后的分包，前四字节位代表消息的长度
	bool mIfUnPackingWith4ByteHead = true;

	//构造方法
	public ComConnect (string _comName , int _baundRate , ReceiveEvent _receiveEvent , bool _ifAutoReLink=true , bool _ifUnPackingWith4ByteHead = true , int _receivedBytesThreshold = 1 , string _headHexStr = "FF")
	{
		// Unlike the other callbacks, the receive handler is fixed here at construction.
		this.mReceiveEvent = _receiveEvent;
		this.mIfAutoReLink = _ifAutoReLink;
		
		// Chooses between length-prefixed splitting (unpacking) and header/threshold splitting in
		// dataReceived; sendBytes adds the matching prefix on the way out, so both ends of the
		// line must use the same mode.
		this.mIfUnPackingWith4ByteHead = _ifUnPackingWith4ByteHead;
		mComData = new ComData();
		mComData.protName = _comName;
		mComData.baudRate = _baundRate;

		// Used only when the 4-byte mode is off. With the defaults 1 and "FF", every single byte
		// is delivered as its own message.
		mComData.receivedBytesThreshold = _receivedBytesThreshold;
		mComData.headHexStr = _headHexStr;

		mSendBytesQueue = new Queue<byte[]>();
	}
	
	//连接成功事件
	public void addConnectSuccessEvent(ConnectSuccessEvent _connectSuccessEvent)
	{
		// Plain assignment, not +=, so a second call replaces the earlier handler; every add
		// method below works the same way.
		this.mConnectSuccessEvent = _connectSuccessEvent;
	}

	//连接失败事件
	public void addConnectFailEvent(ConnectFailEvent _connectFailEvent)
	{
		this.mConnectFailEvent = _connectFailEvent;
	}

	//数据接受失败事件
	public void addReceiveFailEvent(ReceiveFailEvent _receiveFailEvent)
	{
		this.mReceiveFailEvent = _receiveFailEvent;
	}
	
	//发送数据成功事件
	public void addSendSuccessEvent(SendSuccessEvent _sendSuccessEvent)
	{
		this.mSendSuccessEvent = _sendSuccessEvent;
	}
	
	//发送数据异常事件
	public void addSendFailEvent(SendFailEvent _sendFailEvent)
	{
		this.mSendFailEvent = _sendFailEvent;
	}
	
	//开始连接
	public void startConnect()
	{
        MHDebug.LogError ("Com通信开始连接");
		try
		{
			//创建连接对象
            mSerialPort = new SerialPort();
            //设置数据位
            mSerialPort.DataBits = 8;
            //设置停止位
            mSerialPort.StopBits = System.IO.Ports.StopBits.One;
            //设置端口
            mSerialPort.PortName = mComData.protName;
            //设置波特率
            mSerialPort.BaudRate = mComData.baudRate;
            //打开连接
            mSerialPort.Open();
            //开启异步阻塞
            AsyncReceive _asyncReceive = new AsyncReceive(dataReceived);
			// The reader runs on a thread-pool thread through delegate BeginInvoke. Open has
			// already succeeded here, but the link counts as connected only once dataReceived gets
			// its first byte.
			_asyncReceive.BeginInvoke (null, null);
		}catch(Exception _exception)
		{
			//取消连接标志
			mIfConnect = false;
			//通信连接失败事件
			mIfConnectFailEvent = true;
			MHDebug.LogError ("Com通信建立连接失败:"+_exception.ToString());
			// Returning here skips the watchdog; the failure is reported from listenerMessage on
			// its next poll, which may also retry.
			return;
		}

		// Watchdog: mIfTimeOut is set here and cleared by every received byte, so connectTimeOut,
		// run after mTIME_OUT_SECONDS (10), sees true only if nothing arrived in that window.
		mIfTimeOut = true;
		mOutTimerTask = new TimerTask (this , connectTimeOut , mTIME_OUT_SECONDS , 1 , null);
		TimerController.getInstance.addTimerTask (mOutTimerTask);
	}
	
	//连接超时处理
	private void connectTimeOut(object[] _receiveObject)
	{
		//超时事件执行
		if (mIfTimeOut)
		{
			//取消连接标志
			mIfConnect = false;
			//通信连接失败事件
			mIfConnectFailEvent = true;
			// The failure is only flagged here; the callback, the close and any reconnect all
			// happen on the main thread in listenerMessage.
			MHDebug.LogError ("Com通信建立连接失败");
		}else
		{
			//未超时再次进入计时处理
			mIfTimeOut = true;
			// A new task is scheduled for each period, so the watchdog keeps running until
			// closeConnect removes the latest task.
			mOutTimerTask = new TimerTask (this , connectTimeOut , mTIME_OUT_SECONDS , 1 , null);
			TimerController.getInstance.addTimerTask (mOutTimerTask);
		}
	}
	
	//异步接收数据回调
	void dataReceived()
	{
		string _hexStr;
		
		// ReadByte blocks this pool thread until one byte arrives. One byte is handled per call,
		// and the method queues itself again at the end.
		try
		{
			//先将字节流转换成十六进制字符串（如果字节流中存在一个字节的值为0x00则转换后的十六进制字符串会将此数据给去除，这一点的解决方式是不要使用ReadExisting()方法，使用Read()方法）
			_hexStr = mSerialPort.ReadByte().ToString("X2");
			//连接成功后进入计时清空
			mIfTimeOut = false;
			
			//第一次连接成功后通知外部
			if (!mIfConnect)
			{
				//Com通信连接成功
				mIfConnect = true;
				//通信连接成功事件
				mIfConnectSuccessEvent = true;
				MHDebug.LogError ("Com通信建立连接成功");
			}
		}catch(Exception _exception)
		{
			MHDebug.LogError ("Com通信接受数据回调异常：" + _exception.ToString ());
			mIfReceiveFailEvent = true;
			// Returning here skips the re-queue at the end, so a closed or failed port ends the
			// read loop; a later startConnect begins a fresh one.
			return;
		}
		
		try
		{
			if (mIfUnPackingWith4ByteHead)
			{
				// The builder holds the undelivered bytes as hex text. After each byte the whole
				// builder is decoded again and handed to unpacking from offset 0, which rewrites
				// the builder with whatever stays unconsumed.
				mComData.receiveBuilder.Append (_hexStr);
				byte[] _totalBytes = MHTool.hexStringToByteArray(mComData.receiveBuilder.ToString ());
				// unpacking reads the leftover tail from this field, so it has to be set before
				// the call.
				mComData.receiveBytes = _totalBytes;
				int _passLength = 0;
				int _remainLength = _totalBytes.Length;
				unpacking (_totalBytes , mComData , _passLength , _remainLength);
			}else
			{
				// A header byte discards any partial message and begins a new one with itself.
				if (_hexStr == mComData.headHexStr)
				{
					mComData.receiveBuilder.Remove (0 , mComData.receiveBuilder.Length);
				}
				
				mComData.receiveBuilder.Append (_hexStr);
				
				byte[] _receiveBytes = MHTool.hexStringToByteArray (mComData.receiveBuilder.ToString ());
				
				// The message is complete at exactly the threshold count. With threshold 5 and
				// header FF, FF plus the next four bytes are delivered, unless another FF arrives
				// first and restarts it.
				if (_receiveBytes.Length == mComData.receivedBytesThreshold)
				{
					lock (mComData.receiveBytesQueue) mComData.receiveBytesQueue.Enqueue (_receiveBytes);
					mComData.receiveBuilder.Remove (0 , mComData.receiveBuilder.Length);
				}
			}
		}catch(Exception _exception)
		{
			// Splitting errors are only logged; the read loop still continues below.
			MHDebug.LogError ("Com通信接受数据处理异常：" + _exception.ToString ());
		}

		//再次开启异步阻塞
		AsyncReceive _asyncReceive = new AsyncReceive(dataReceived);
		_asyncReceive.BeginInvoke (null , null);
	}
	
	//拆包处理，处理黏包问题
	virtual protected void unpacking(byte[] _totalBuffer , ComData _comData , int _passLength , int _remainLength)
	{
		// Four or fewer bytes are kept as they are, so a header is parsed only once at least one
		// byte follows it.
		if (_remainLength > 4)
		{
		
			byte[] _headBuffer = new byte[4];

			Array.Copy (_totalBuffer , _passLength , _headBuffer , 0 , 4);

			_passLength += 4;
			// The length is the 4 bytes at the current offset, converted by MHTool.byteArrayToInt;
			// sendBytes writes it with the matching MHTool.intToByteArray.
			int messageLen = MHTool.byteArrayToInt (_headBuffer);

			// A negative or offset-overflowing length can never be satisfied, so the whole buffer
			// is dropped rather than waited on.
			if (messageLen < 0 || messageLen > int.MaxValue - _passLength)
			{
				_comData.receiveBuilder.Remove (0 , _comData.receiveBuilder.Length);
				return;
			}
			
			_passLength += messageLen;
			_remainLength -= _passLength;
			
			// A non-negative remainder means the whole message is present. It is copied out,
			// queued under the lock shared with the main thread, and the rest is parsed
			// recursively.
			if (_remainLength >= 0)
			{
				byte[] _resultBuffer = new byte[messageLen];
				Array.Copy (_totalBuffer , _passLength - messageLen , _resultBuffer , 0 , messageLen);
				lock (_comData.receiveBytesQueue) _comData.receiveBytesQueue.Enqueue (_resultBuffer);

				unpacking (_totalBuffer , _comData , _passLength , _remainLength);
			}else
			{
				// For an incomplete message, both values roll back to the start of its header and
				// that tail is kept. Example at the top call: 6 bytes whose header says 10 give
				// pass 14 and remainder -8, which become pass 0 and remainder 6, so all 6 bytes
				// stay buffered.
				_remainLength += _passLength;
				_passLength = _passLength - messageLen - 4;
				_comData.receiveBuilder.Remove (0 , _comData.receiveBuilder.Length);
				_comData.receiveBuilder.Append (MHTool.byteArrayToHexString (_comData.receiveBytes , _passLength , _remainLength));
			}
		}else
		{
			_comData.receiveBuilder.Remove (0 , _comData.receiveBuilder.Length);
			_comData.receiveBuilder.Append (MHTool.byteArrayToHexString (_comData.receiveBytes , _passLength , _remainLength));
		}
	}

	//监听消息
	public void listenerMessage()
	{
		//检测连接失是否执行
		if (mIfConnectFailEvent)
		{
			// Background reads, writes and the watchdog only set flags, so every callback below
			// fires on the thread that calls this method, in this fixed order; each flag is
			// cleared before its callback runs.
			mIfConnectFailEvent = false;
			if (mConnectFailEvent != null)
			{
				mConnectFailEvent (mSerialPort);
			}
			
			// The port is closed after the failure callback and, with auto relink, reopened at
			// once. closeConnect clears every pending flag, so success or send events still
			// flagged for the old port are dropped.
			closeConnect ();
			if (mIfAutoReLink)
			{
				startConnect ();
			}
		}
		
		//检测连接成功
		if (mIfConnectSuccessEvent)
		{
			mIfConnectSuccessEvent = false;
			if (mConnectSuccessEvent != null)
			{
				mConnectSuccessEvent (mSerialPort);
			}
		}
        
		//检测接受数据异常是否执行
		if (mIfReceiveFailEvent)
		{
			mIfReceiveFailEvent = false;
			if (mReceiveFailEvent != null)
			{
				mReceiveFailEvent (mSerialPort);
			}
		}

		// Received messages are delivered before queued writes start. The send results checked
		// below come from writes that have already finished, possibly ones started on an earlier
		// poll.
		receiveBytes ();
		sendAllBytes ();
		
		//检测发送数据成功
		if (mIfSendSuccessEvent)
		{
			mIfSendSuccessEvent = false;
			if (mSendSuccessEvent != null)
			{
				mSendSuccessEvent (mSerialPort);
			}
		}

		//检测发送数据异常是否执行
		if (mIfSendFailEvent)
		{
			mIfSendFailEvent = false;
			if (mSendFailEvent != null)
			{
				mSendFailEvent (mSerialPort);
			}
		}
	}

	void receiveBytes()
	{
		// Count is read outside the lock; only this method dequeues, so a positive count stays
		// positive until the dequeue. The recursion delivers every queued message in one poll.
		if (mComData.receiveBytesQueue.Count > 0)
		{
			byte[] _receiveBytes;
			// The reader thread enqueues while this (main) thread dequeues, so both take the queue's lock.
			lock (mComData.receiveBytesQueue) _receiveBytes = mComData.receiveBytesQueue.Dequeue ();
			
			if (mReceiveEvent != null)
			{
				mReceiveEvent (mSerialPort , mComData , _receiveBytes);
			}
			
			receiveBytes ();
		}
	}

	virtual public void sendBytes (byte[] _sendBytes)
	{
		// Empty arrays are ignored. In 4-byte mode a 3-byte payload becomes a 7-byte packet: the
		// 4-byte length from MHTool.intToByteArray, then the payload.
		int _tempSendLength =  _sendBytes.Length;
		
		if (_tempSendLength == 0)
		{
			return ;
		}
		
		if (mIfUnPackingWith4ByteHead)
		{
			//将发送字节转化成字节数组
			byte[] _tempSendLengthBytes = MHTool.intToByteArray (_tempSendLength);
			
			//发送歌字节数组长度为原数组长度加上4位长度
			int _totalLength = _tempSendLength + 4;
			//将发送数据再次转成字节数组
			byte[] bytes = new byte[_totalLength];

			//拷贝长度位
			_tempSendLengthBytes.CopyTo (bytes , 0);
			//拷贝数据位
			_sendBytes.CopyTo (bytes , 4);

			// Nothing is written here; listenerMessage starts the writes on a later poll.
			mSendBytesQueue.Enqueue (bytes);
		}else
		{
			mSendBytesQueue.Enqueue (_sendBytes);
		}
	}

	void sendAllBytes ()
	{
		// A message is written only after the previous write has finished, so messages reach the
		// port whole and in the order they were queued; the rest wait for a later frame.
		if (mSendBytesQueue.Count > 0 && (mSendResult == null || mSendResult.IsCompleted))
		{
			byte[] _sendBytes = mSendBytesQueue.Dequeue ();

			AsyncSend _asyncSend = new AsyncSend (asyncSend);
			mSendResult = _asyncSend.BeginInvoke (_sendBytes , null , null);

			// The recursive call sends another message only if the write just started has already
			// completed.
			sendAllBytes ();
		}
	}
	
	//异步发送数据回调
	private void asyncSend(byte[] _sendBytes)
	{
		try
		{
			//如果通信已经建立连接则发送数据
			if (mIfConnect)
			{
				// Writes attempted before the first byte arrives, or after a failure, are reported
				// as failures and are not retried.
				mSerialPort.Write (_sendBytes , 0 , _sendBytes.Length);
				mIfSendSuccessEvent = true;
			}else
			{
				mIfSendFailEvent = true;
			}
		}catch(Exception _exception)
		{
			mIfSendFailEvent = true;
			MHDebug.LogError ("Com通信发送数据异常：" + _exception.ToString ());
		}
	}

	//关闭连接
	public void closeConnect()
	{
		if (mSerialPort.IsOpen)
		{
			mSerialPort.Close ();
		}
		mSerialPort.Dispose ();

		// Clearing every flag drops events still pending from this port, and removing the timer
		// task stops the watchdog chain.
		mIfConnect = false;
		mIfTimeOut = false;
		
		mIfConnectFailEvent = false;
		mIfConnectSuccessEvent = false;
		mIfReceiveFailEvent = false;
		
		mIfSendSuccessEvent = false;
		mIfSendFailEvent = false;
		
		TimerController.getInstance.removeTimerTask (mOutTimerTask);
	}
	
	public void releaseRes()
	{
		// Unlike closeConnect, this checks for null. It also nulls the port, data and queue, so
		// listenerMessage and sendBytes cannot run on this instance afterwards.
		if (mSerialPort != null && mSerialPort.IsOpen)
		{
			mSerialPort.Close ();
		}
		mSerialPort = null;
		mReceiveEvent = null;
		mComData = null;

		if (mOutTimerTask != null)
		{
			TimerController.getInstance.removeTimerTask (mOutTimerTask);
		}
		if (mSendBytesQueue != null)
		{
			mSendBytesQueue.Clear ();
			mSendBytesQueue = null;
		}
	}
}
