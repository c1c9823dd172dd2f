// Library components nothing in src/ uses yet (JOBS.md J28, J30 to J33), driven as a caller would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using FSM;
using TaldaDor.MkGo.Crypto;
using TaldaDor.MkGo.Service;
using TaldaDor.MkGo.Sounder;
using TaldaDor.MkGo.Web;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class LibraryTests
{
	/// <summary>
	/// x and dx are horizontal only; 272 is half the 544-pixel screen height that the Lua test
	/// reads.
	/// </summary>
	static Touch Finger(int id, float x, float dx)
	{
		return new Touch { fingerId = id, position = new Vector2(x, 272), deltaPosition = new Vector2(dx, 0), phase = TouchPhase.Moved };
	}

	// Fingers moving for some frames, then lifted.
	static void Drag(params Touch[] touches)
	{
		Host.SetTouches(touches);
		Play.Frames(10);
		// Touch is a struct, so the lambda changes its own copy and returns it, and the array
		// passed in keeps the Moved phase.
		Host.SetTouches(touches.Select(t => { t.phase = TouchPhase.Ended; return t; }).ToArray());
		Play.Frames(1);
		// With no touches left, the next drag starts with no finger down.
		Host.SetTouches();
		Play.Frames(1);
	}

	/// <summary>
	/// Calls set(true), holds for 5 frames, then releases and allows one more frame for the release
	/// to register.
	/// </summary>
	static void Hold(Action<bool> set)
	{
		set(true);
		Play.Frames(5);
		set(false);
		Play.Frames(1);
	}

	[Fact]
	public void J28_FreeCamera()
	{
		Play.Boot();
		FreeCameraVitaController free = null;
		Host.RegisterScene("FreeCamera", () => {
			GameObject go = new GameObject("FreeCamera");
			go.transform.position = new Vector3(0, 0, -10);
			free = go.AddComponent<FreeCameraVitaController>();
			free.target_camera = go.AddComponent<Camera>();
		});
		Application.LoadLevel("FreeCamera");
		Play.Frames(2);
		Transform cam = free.transform;

		Drag(Finger(0, 480, 20));
		// A drag with one finger (20 px a frame) only turns the camera: its yaw changes and its
		// position stays the same.
		Assert.InRange(cam.eulerAngles.y, 0.5f, 45f);
		Assert.Equal(new Vector3(0, 0, -10), cam.position);
		Play.Press("Start");
		Assert.True(Quaternion.Angle(cam.rotation, Quaternion.identity) < 0.01f);

		// Two fingers that move the same way pan the camera: x becomes negative, z is unchanged,
		// and target_position moves with it.
		Drag(Finger(0, 400, 10), Finger(1, 560, 10));
		Assert.True(cam.position.x < -0.5f && cam.position.z == -10);
		Assert.Equal(cam.position.x, free.target_position.x, 3);
		// Fingers that move apart (-10 and +10) zoom in: the target distance falls below 9.5 and
		// the camera moves forward from -10.
		Drag(Finger(0, 400, -10), Finger(1, 560, 10));
		Assert.True(free.camera_target_distance < 9.5f && cam.position.z > -9.5f);

		float x = cam.position.x, distance = free.camera_target_distance;
		Hold(down => Host.SetButton("Dright", down));
		Assert.True(cam.position.x > x);
		Hold(down => Host.SetButton("Cross", down));
		Assert.True(free.camera_target_distance > distance);
		// The right stick orbits the camera around the target, so the distance to target_position
		// stays equal to camera_target_distance.
		Hold(down => Host.SetAxis("Right Stick Horizontal", down ? 1 : 0));
		Assert.InRange(cam.eulerAngles.y, 0.5f, 45f);
		Assert.Equal(free.camera_target_distance, Vector3.Distance(cam.position, free.target_position), 3);
		// Start puts back the default view that the controller saved.
		Play.Press("Start");
		Assert.Equal(new Vector3(0, 0, -10), cam.position);
		Object.DestroyImmediate(free.gameObject);

		// A camera apart from its controller is turned toward the target from where the camera stands.
		free = new GameObject("FreeCamera").AddComponent<FreeCameraVitaController>();
		Camera apart = free.target_camera = new GameObject("Camera").AddComponent<Camera>();
		apart.transform.position = new Vector3(10, 0, 0);
		free.SaveDefault();
		// The camera at (10, 0, 0) looks toward the origin, so its forward vector is (-1, 0, 0).
		Assert.Equal(-1, apart.transform.forward.x, 3);
		Object.DestroyImmediate(free.gameObject);
		Object.DestroyImmediate(apart.gameObject);
	}

	/// <summary>
	/// Serves as both the command and its listener: RequestProcess adds
	/// &lt;text&gt;hello&lt;/text&gt; to the body, ResponseProcess reads &lt;answer&gt;, and the
	/// other two callbacks store the outcome in fields the test polls.
	/// </summary>
	class Command : MkWebApiInterface, MkWebApiListenerInterface
	{
		public string name_, answer_, error_;
		public MkWebApiInterface responded_;
		public Command(string name) { name_ = name; }
		public string CommandName { get { return name_; } }
		public bool RequestProcess(XmlElement body, XmlDocument document)
		{
			body.AppendChild(document.CreateElement("text")).InnerText = "hello";
			return true;
		}
		public bool ResponseProcess(XmlElement body, XmlDocument document)
		{
			answer_ = body["answer"].InnerText;
			return true;
		}
		public void ErrorResponse(string message) { error_ = message; }
		public void CommandResponse(MkWebApiInterface api) { responded_ = api; }
	}

	// A server on 127.0.0.1 that answers "<command>:<text>" encrypted, or 500 to the command "fail".
	static void Serve(HttpListener http, MkAES256Crypto crypto, Action counted)
	{
		// http.Stop makes IsListening false; a GetContext call that is blocked at that moment
		// throws, and the empty catch lets the loop end.
		while (http.IsListening) {
			try {
				HttpListenerContext c = http.GetContext();
				// The counter goes up before the body is decrypted, so every attempt is counted,
				// including each failing one.
				counted();
				MemoryStream m = new MemoryStream();
				c.Request.InputStream.CopyTo(m);
				XmlDocument request = new XmlDocument();
				request.LoadXml(crypto.DecryptText(m.ToArray()));
				string command = request.SelectSingleNode("/root/head/command").InnerText;
				// A 500 status gives no body, so the client treats it as a failure and retries.
				if (command == "fail") c.Response.StatusCode = 500;
				else c.Response.OutputStream.Write(crypto.Encrypt(Encoding.UTF8.GetBytes("<root><head /><body><answer>" + command + ":"
					+ request.SelectSingleNode("/root/body/text").InnerText + "</answer></body></root>")));
				c.Response.Close();
			} catch (Exception) {
			}
		}
	}

	static bool Wait(Func<bool> done)
	{
		// The 2 ms sleep each frame gives the server thread time to answer; Play.Until reports
		// whether the condition became true.
		return Play.Until(() => { Thread.Sleep(2); return done(); });
	}

	[Fact]
	public void J30_WebApiClient()
	{
		// Port 0 asks the system for a free port; the probe is stopped so HttpListener can bind to
		// that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port, requests = 0;
		probe.Stop();
		HttpListener http = new HttpListener();
		http.Prefixes.Add("http://127.0.0.1:" + port + "/");
		http.Start();
		Task.Run(() => Serve(http, new MkAES256Crypto("password", "saltword", 5000), () => Interlocked.Increment(ref requests)));

		GameObject go = new GameObject("WebApi");
		MkWebDownload download = go.AddComponent<MkWebDownload>();
		// With 2 retries, "fail" makes 3 requests in total; the two successful commands add 2,
		// which gives the 2 + 3 checked at the end.
		download.MaxRetryCount = 2;
		download.MaxWaitTime = 10;
		MkWebApiProcessor processor = go.AddComponent<MkWebApiProcessor>();
		processor.Downloader = download;
		Play.Set(processor, "_CommandUrl", "http://127.0.0.1:" + port + "/api");
		foreach (string name in new[] { "first", "second" }) {
			Command command = new Command(name);
			Assert.True(processor.SendCommand(command, command));
			Assert.True(Wait(() => command.responded_ != null || command.error_ != null));
			Assert.Equal(name + ":hello", command.answer_);
			Assert.Same(command, command.responded_);
			Play.Frames(2);
			// Two frames after a response, the processor has disabled itself until the next
			// SendCommand.
			Assert.False(processor.enabled);
		}
		Command fail = new Command("fail");
		processor.SendCommand(fail, fail);
		Assert.True(Wait(() => fail.error_ != null));
		Assert.Contains("retries", fail.error_);
		Assert.Null(fail.responded_);
		Assert.Equal(2 + 3, requests);
		http.Stop();
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void J31_IntroLoopBgm()
	{
		GameObject go = new GameObject("Bgm");
		MkBgmController bgm = go.AddComponent<MkBgmController>();
		// A clip of 8000 samples at 8000 Hz lasts one second; the loop covers samples 2000 to
		// 6000.
		Play.Set(bgm, "_BgmClip", new AudioClip { samples = 8000, frequency = 8000 });
		bgm.LoopStartSampleTime = 2000;
		bgm.LoopEndSampleTime = 6000;
		bgm.Volume = 0.5f;
		Play.Frames(1);
		// After one frame, Volume has been applied to every AudioSource on the object.
		Assert.All(go.GetComponents<AudioSource>(), s => Assert.Equal(0.5f, s.volume));
		bgm.Play();
		Play.Frames(3);
		// Three frames after Play, playback is still in the intro, before the loop start.
		Assert.InRange(bgm.TimeSamples, 1, 1999);
		for (int i = 0; i < 60; i++) {
			Play.Frames(1);
			// Once the clip has looped, playback stays inside the loop; 6300 allows one frame of
			// overshoot past the loop end.
			if (bgm.LoopCount > 0) Assert.InRange(bgm.TimeSamples, 2000, 6300);
		}
		Assert.Equal(3u, bgm.LoopCount);
		bgm.Stop();
		Assert.False(bgm.IsPlaying);
		// A clip set after Start is the one both sources play.
		AudioClip next = new AudioClip { samples = 16000, frequency = 8000 };
		bgm.Clip = next;
		bgm.Play();
		Assert.All(go.GetComponents<AudioSource>(), s => Assert.Same(next, s.clip));
		Object.DestroyImmediate(go);
	}

	[Fact]
	public void J32_MemoryService()
	{
		GameObject go = new GameObject("MemoryService");
		go.AddComponent<MkMemoryService>().NeedGcCallFrameCount = 5;
		int before = GC.CollectionCount(GC.MaxGeneration);
		Play.Frames(15);
		// Collections are requested every 5 frames, so 15 frames give about 3; the upper bound
		// allows for collections from elsewhere.
		Assert.InRange(GC.CollectionCount(GC.MaxGeneration) - before, 3, 5);
		Object.DestroyImmediate(go);
	}

	/// <summary>
	/// Each state records its hooks under its type name; Execute returns kContinue until it has run
	/// Runs times, and runs_ counts per state instance.
	/// </summary>
	class Logged : StateMachine<List<string>>.State
	{
		int runs_;
		protected virtual int Runs { get { return 1; } }
		public override void Enter() { owner.Add(GetType().Name + ".Enter"); }
		public override Continuation Execute()
		{
			owner.Add(GetType().Name + ".Execute");
			return ++runs_ < Runs ? Continuation.kContinue : Continuation.kFinish;
		}
		public override void Exit() { owner.Add(GetType().Name + ".Exit"); }
	}
	class First : Logged { protected override int Runs { get { return 2; } } }
	/// <summary>
	/// Second pushes Third from its own Exit, which checks that pushing during a transition works.
	/// </summary>
	class Second : Logged { public override void Exit() { base.Exit(); Push<Third>(); } }
	class Third : Logged { }

	[Fact]
	public void J33_StateMachine()
	{
		List<string> log = new List<string>();
		StateMachine<List<string>> machine = new StateMachine<List<string>>(log);
		machine.Push<First>();
		// Although Second is pushed after First, the log shows First running first, so pushed
		// states run in the order they were pushed.
		machine.Push<Second>();
		machine.Execute();
		// First needs two runs, so the first Execute ends after entering First and running it
		// once.
		Assert.Equal("First.Enter First.Execute", string.Join(" ", log));
		Assert.IsType<First>(machine.GetCurrentState());
		log.Clear();
		machine.Execute();
		// In a single Execute, First finishes, and Second and Third (pushed from Second's Exit)
		// each enter, run and exit in turn.
		Assert.Equal("First.Execute First.Exit Second.Enter Second.Execute Second.Exit Third.Enter Third.Execute Third.Exit", string.Join(" ", log));
		Assert.True(machine.IsEnd());
	}
}
