// J23: an adventure script driving every adventure lib, started by ○ at a map object (the classroom's desk, Lua/Chapter_00/classroom).
using System;
using System.Linq;
using Haunted;
using Scene.Map;
using UnityEngine;
using Xunit;
using AdventureSystem = Adventure.AdventureSystem;
using Object = UnityEngine.Object;

public class AdventureTests
{
	/// <summary>
	/// Runs before the first test touches the class, so "classroom" is registered before
	/// MapTests.Enter asks for it.
	/// </summary>
	static AdventureTests()
	{
		Host.RegisterScene("classroom", () => {
			MapTests.Map();
			// The door sits under map_door and carries an Animator. The script later shuts it, and
			// MapSystemForLua.GetDoor reads it back by this name.
			MapTests.Obj("door_classroom", Vector3.zero, MapTests.Obj("map_door", Vector3.zero).transform).AddComponent<Animator>();
			MapTests.Obj("mirror", new Vector3(-3, 1, 2)).AddComponent<MirrorReflection>();
			// The locker's place is what the effect distance check relies on: the script puts the
			// effect 1 unit from (-1, 0, 2).
			MapTests.Obj("locker", new Vector3(-1, 0, 2));
			// Parented under "lamps" so that GameObject.Find("lamps/lamp") reaches it.
			MapTests.Obj("lamp", new Vector3(0, 3, 0), MapTests.Obj("lamps", Vector3.zero).transform);
			MapTests.Obj("desk", new Vector3(0, 0, 1)).AddComponent<MapObjectTargetLineSegment>();
			MapTests.Script<MapObjectTargetLineSegment, MapObjectScript>("desk", "Chapter_00/classroom");
		});
	}

	/// <summary>
	/// Gives null rather than throwing when nothing is at the path, so Play.Until can poll for an
	/// object that is not there yet.
	/// </summary>
	static T Find<T>(string path) where T : Component { GameObject go = GameObject.Find(path); return go == null ? null : go.GetComponent<T>(); }

	[Fact]
	public void J23_AdventureScripts()
	{
		GameData data = MapTests.Enter("classroom");
		AdventureSystem adventure = AdventureSystem.Instance();
		int started = 0, ended = 0;
		// The counters start at zero. The handlers come off once the script ends, so the later Lua
		// runs in this test cannot move them.
		Action start = () => started++, end = () => ended++;
		adventure.script_start_event += start;
		adventure.script_end_event += end;
		Camera camera = Camera.main;
		Transform lamp = GameObject.Find("lamps/lamp").transform;

		// ○ at the desk runs the script up to its choice window.
		Play.Press("Circle");
		Assert.True(Play.Until(() => Find<Adventure.ChoiceWindow>("PrefabObject/ChoiceWindow") != null));
		Play.Frames(2);
		Assert.True(adventure.is_running && started == 1 && ended == 0);
		Assert.Equal("やめておく", Find<tk2dTextMesh>("PrefabObject/ChoiceWindow/Item1/Text").text);
		Assert.NotNull(GameObject.Find("Npc_yoshiki/yoshiki"));
		Assert.False(lamp.gameObject.activeSelf);
		Assert.Equal(30, camera.fieldOfView, 3);
		Assert.False(camera.GetComponent<MapCameraDefaultBehaviour>().enabled);
		Assert.NotNull(GameObject.Find("AnimationObject/ghost_child"));
		Assert.True(GameObject.Find("Effect").GetComponentInChildren<ParticleSystem>().isPlaying);
		Assert.Equal(1, Vector3.Distance(GameObject.Find("Effect").transform.position, new Vector3(-1, 0, 2)), 3);
		// Expected values from the script: blur sample distance 0.5, blur strength 2 and twirl
		// angle 90.
		Assert.Equal(new[] { 0.5f, 2, 90 }, new[] { camera.GetComponent<GD_IE_RadialBlurFilter>().SampleDist, camera.GetComponent<GD_IE_RadialBlurFilter>().SampleStrength, camera.GetComponent<TwirlEffect>().angle });
		int layers = Find<MirrorReflection>("mirror").m_ReflectLayers.value;
		// Adds the Default bit and the UI bit of the mirror's reflect mask. The total is 1 only
		// when exactly one of the two layers is reflected.
		Assert.Equal(1, (layers >> LayerMask.NameToLayer("Default") & 1) + (layers >> LayerMask.NameToLayer("UI") & 1));
		Transform body = GameObject.Find("BustUp").transform.GetChild(0).Find("Body_normal");
		Assert.True(body.Find("Face_02").gameObject.activeSelf && body.Find("Accessory").gameObject.activeSelf && !body.Find("Face_01").gameObject.activeSelf);
		Assert.Contains(Object.FindObjectsOfType<tk2dTextMesh>(), t => t.text == "……今、何か動いた？");
		Assert.NotNull(GameObject.Find("Image/Sprite"));
		Assert.NotNull(GameObject.Find("Blind/Quad"));

		// ↓ and ○ choose to leave it: the door shuts, everything is put away, the camera comes back and follows again.
		Play.Press("Ddown");
		Play.Press("Circle");
		Assert.True(Play.Until(() => !adventure.is_running));
		adventure.script_start_event -= start;
		adventure.script_end_event -= end;
		Assert.Equal(1, ended);
		// The newest log entry is at message_log_count - 1. It must hold the text of the item that
		// was chosen.
		Assert.Equal("やめておく", data.message_log_messages[data.message_log_count - 1]);
		Assert.False(MapSystemForLua.GetDoor("door_classroom").GetOpenFlag());
		// The ?? chain gives null only when all four objects are gone.
		Assert.Null(GameObject.Find("PrefabObject") ?? GameObject.Find("BustUp") ?? GameObject.Find("AnimationObject") ?? GameObject.Find("Effect"));
		Assert.Equal(0.8f, Find<NavMeshObstacle>("locker").radius);
		Assert.Equal(40, camera.fieldOfView, 3);
		Assert.False(camera.GetComponent<GD_IE_RadialBlurFilter>().enabled || camera.GetComponent<TwirlEffect>().enabled);
		Assert.True(camera.GetComponent<MapCameraDefaultBehaviour>().enabled);

		// A bust-up named without its face shows face 01; an effect whose prefab is gone plays nothing.
		Adventure.BustUpObject bust_up = Adventure.BustUpObject.Create();
		bust_up.Load("ayumi_normal");
		Assert.True(bust_up.GetGameObject().transform.GetChild(0).Find("Body_normal/Face_01").gameObject.activeSelf);
		bust_up.Destroy();
		Adventure.EffectObject effect = Adventure.EffectObject.Create();
		effect.Load("radar");
		// The radar's particles are kept here so that the next load can be checked against them.
		ParticleSystem particles = effect.GetGameObject().GetComponentInChildren<ParticleSystem>();
		// Loading a prefab that does not exist must not leave the old radar particles playing once
		// Play is called.
		effect.Load("missing");
		effect.Play();
		Assert.False(particles.isPlaying);
		effect.Destroy();

		// A blur and a twirl set at once fade out from what they were set to; a target whose points meet is reached as a point, facing it.
		LuaApiTests.RunLua("J23", "function J23() local b, t = RadialBlurFilter.EnabledRadialBlur(), TwirlEffectFilter.EnabledTwirlEffect() b:StartRadialBlur(1, 4, 0) t:StartTwirl(180, 0) b:EndRadialBlur(1) t:EndTwirl(1) end");
		Play.Frames(1);
		Assert.True(camera.GetComponent<GD_IE_RadialBlurFilter>().SampleStrength > 2 && camera.GetComponent<TwirlEffect>().angle > 90);
		Assert.True(Play.Until(() => !camera.GetComponent<GD_IE_RadialBlurFilter>().enabled && !camera.GetComponent<TwirlEffect>().enabled));
		MapObjectTargetLineSegment desk = Find<MapObjectTargetLineSegment>("desk");
		desk.point1 = desk.point2 = Vector3.zero;
		// 0.25 is 0.5 squared: the desk stands at (0, 0, 1), half a unit ahead along forward.
		// Facing back gives -1.
		Assert.Equal(0.25f, desk.Check(new Vector3(0, 0, 0.5f), Vector3.forward), 3);
		Assert.Equal(-1f, desk.Check(new Vector3(0, 0, 0.5f), Vector3.back));

		// An NPC whose model is not found takes a face all the same, and the script goes on.
		LuaApiTests.RunLua("J23", "function J23() local npc = MapNpc.Create(Vector3.New(0, 0, 3)) npc:Load('nobody', 1, 'player_male') npc:SetFace_Lua(1) npc:SetAnimatorEnable(false) npc:SetName('Npc_nobody') end");
		Assert.NotNull(GameObject.Find("Npc_nobody"));
		// The NPC is removed so that it does not stay in the scene for later tests.
		Object.Destroy(GameObject.Find("Npc_nobody"));
	}
}
