/*
 * Each test builds one game script under a switched-off root, fills its fields directly or through
 * Host.Set, switches the root on, then drives it with frames, mouse messages or direct calls and
 * checks the result. Run(seconds) steps 0.1 s frames, rounding seconds × 10 to the nearest count:
 * Run(0.1f) is one frame, Run(0.3f) three and Run(1.5f) fifteen. Host.Frame(9f) is a single long
 * frame.
 */
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class ScriptTests : Scene
{
	[Fact]
	public void CreditsRoll()
	{
		Transform root = Inactive();
		Transform list = Level.Make("List", root, 0, 0, typeof(RectTransform)).transform;
		Text header = Level.Make("Header", list, 0, 0, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		Text body = Level.Make("Body", list, 0, 0, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		header.rectTransform.sizeDelta = new Vector2(0, 30);
		body.rectTransform.sizeDelta = new Vector2(0, 20);
		CreditsPanel credits = Level.Make("Credits", root, 0, 0, typeof(CreditsPanel)).GetComponent<CreditsPanel>();
		(credits.HeaderText, credits.BodyText, credits.HeaderSpacing, credits.BodySpacing) = (header, body, 10, 5);
		root.gameObject.SetActive(true);
		Run(0.1f);
		Text[] texts = list.GetComponentsInChildren<Text>();
		// In the positions asserted next, the gap above each line follows that line's own kind:
		// Programming sits 40 below Project Lead, and Lead Programmer 25 below Programming.
		Assert.Equal(new[] { "Credits", "Project Lead", "Programming", "Lead Programmer", "Gameplay Programmer", "Art", "Lead Artist", "Sound", "Sound Designer" }, texts.Select(t => t.text));
		// Headers step 10 + 30, body lines 5 + 20.
		Assert.Equal(new[] { 0f, -25, -65, -90, -115, -155, -180, -220, -245 }, texts.Select(t => t.rectTransform.anchoredPosition.y));
		RectTransform panel = list.GetComponent<RectTransform>();
		Assert.Equal(-590f, panel.anchoredPosition.y, 3);
		// One 9-second frame carries the list from -590 to 310, 900 units in all, and one more
		// short frame puts it back at -590.
		Host.Frame(9f);
		Assert.Equal(310f, panel.anchoredPosition.y, 3);
		Run(0.1f);
		Assert.Equal(-590f, panel.anchoredPosition.y, 3);
	}

	[Fact]
	public void TaskHoverShowsItsText()
	{
		Transform root = Inactive();
		GameObject bubble = Level.Make("Bubble", root, 0, 0);
		Text text = Level.Make("Text", bubble.transform, 0, 0, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
		// The bubble starts hidden, so the hover must switch it on; the task is given the bubble's
		// text, and the checks below see that text's parent being toggled.
		bubble.SetActive(false);
		GameObject task = Level.Make("Task", root, 0, 0, typeof(RectTransform), typeof(Image), typeof(Collider2D), typeof(LevelDescriptionTask));
		Host.Set(task.GetComponent<LevelDescriptionTask>(), "Bubble", text);
		root.gameObject.SetActive(true);
		var coffee = new Sprite { name = "Coffee" };
		task.GetComponent<LevelDescriptionTask>().SetSprite(coffee);
		Assert.Same(coffee, task.GetComponent<Image>().sprite);
		Host.Mouse(task, "OnMouseEnter");
		Assert.True(bubble.activeSelf);
		Assert.Equal("Serve coffee to the guests", text.text);
		Host.Mouse(task, "OnMouseExit");
		Assert.False(bubble.activeSelf);
	}

	[Fact]
	public void ImageSpriteHolderClampsTheIndex()
	{
		Transform root = Inactive();
		ImageSpriteHolder holder = Level.Make("Stars", root, 0, 0, typeof(RectTransform), typeof(Image), typeof(ImageSpriteHolder)).GetComponent<ImageSpriteHolder>();
		Sprite[] sprites = { new Sprite(), new Sprite(), new Sprite() };
		Host.Set(holder, "Sprites", sprites);
		root.gameObject.SetActive(true);
		var shown = new List<Sprite>();
		// Out-of-range indices land on the nearest end: 7 shows the last of three sprites, -1 the
		// first, and 1 the middle one.
		foreach (int index in new[] { 7, -1, 1 })
		{
			holder.SetImage(index);
			shown.Add(holder.GetComponent<Image>().sprite);
		}
		Assert.Equal(new[] { sprites[2], sprites[0], sprites[1] }, shown);
		// With no sprites at all, the call leaves the last shown sprite in place.
		Host.Set(holder, "Sprites", new Sprite[0]);
		holder.SetImage(0);
		Assert.Same(sprites[1], holder.GetComponent<Image>().sprite);
	}

	[Fact]
	public void ToggleSwapsItsSprite()
	{
		Transform root = Inactive();
		ToggleSpriteSwap toggle = Level.Make("Sound", root, 0, 0, typeof(RectTransform), typeof(Image), typeof(ToggleSpriteSwap)).GetComponent<ToggleSpriteSwap>();
		Sprite on = new Sprite(), off = new Sprite();
		// The image is linked by hand and given the off sprite first; switching the toggle back
		// restores that sprite.
		toggle.image = toggle.GetComponent<Image>();
		toggle.image.sprite = off;
		Host.Set(toggle, "StateOnSprite", on);
		root.gameObject.SetActive(true);
		Run(0.1f);
		toggle.isOn = true;
		Assert.Same(on, toggle.image.sprite);
		toggle.isOn = false;
		Assert.Same(off, toggle.image.sprite);
	}

	[Fact]
	public void FocusChangesRaiseTheirEvents()
	{
		Transform root = Inactive();
		GameObject holder = Level.Make("Focus", root, 0, 0, typeof(OnFocusChangeEventHolder));
		var calls = new List<string>();
		// Each event records its own name, so the list shows which events fired and in what order.
		foreach (string name in new[] { "OnLoseFocus", "OnSetFocus" })
		{
			var unityEvent = new UnityEvent();
			unityEvent.AddListener(() => calls.Add(name));
			Host.Set(holder.GetComponent<OnFocusChangeEventHolder>(), name, unityEvent);
		}
		root.gameObject.SetActive(true);
		holder.SendMessage("OnApplicationFocus", false);
		holder.SendMessage("OnApplicationFocus", true);
		Assert.Equal(new[] { "OnLoseFocus", "OnSetFocus" }, calls);
	}

	[Fact]
	public void MooverWalksAndJumps()
	{
		Transform root = Inactive();
		TransformMoover mover = Level.Make("Mover", root, 0, 0, typeof(TransformMoover)).GetComponent<TransformMoover>();
		Transform target = Level.Make("Target", root, 10, 0).transform;
		root.gameObject.SetActive(true);
		mover.MoveTo(target);
		Run(1);
		// One second of frames brings the mover halfway, 5 of 10 units; after 2.5 s in all it
		// stands on the target.
		Assert.True(mover.transform.position == new Vector3(5, 0));
		Run(1.5f);
		Assert.True(mover.transform.position == target.position);

		mover.transform.position = Vector3.zero;
		mover.JumpTo(target);
		Run(1);
		Assert.True(mover.transform.position.y > 1f);
		Run(1.5f);
		Assert.True(mover.transform.position == target.position);

		// A second move does not stop the first: both step each frame.
		mover.transform.position = Vector3.zero;
		mover.MoveTo(target);
		mover.MoveTo(target);
		Run(0.5f);
		// Half a second at the 5 units a second seen above gives 2.5, but the two moves together
		// reach 5.
		Assert.True(mover.transform.position == new Vector3(5, 0));
	}

	[Fact]
	public void BlurRendersASnapshotOnEnable()
	{
		Transform root = Inactive();
		Camera camera = Level.Make("Background", root, 0, 0, typeof(Camera)).GetComponent<Camera>();
		camera.targetTexture = new RenderTexture(256, 128, 24);
		var renderer = camera.gameObject.AddComponent<BlureCameraPostFxRenderer>();
		Shader vertical = new Shader(), horizontal = new Shader();
		Host.Set(renderer, "VerticalBlureShader", vertical);
		Host.Set(renderer, "HorisontalBlureShader", horizontal);
		root.gameObject.SetActive(true);
		Run(0.3f);
		// Three frames on, the camera is switched off and has rendered twice.
		Assert.False(camera.enabled);
		Assert.Equal(2, camera.renderCount);
		Graphics.blits.Clear();
		// Off then on goes through the stub's enabled setter, which sends OnEnable once more, and
		// the render count rises to 3.
		renderer.enabled = false;
		renderer.enabled = true;
		Assert.Equal(3, camera.renderCount);
		// The blur runs as two passes: a horizontal one from the camera's texture into a scratch
		// texture of the same size, then a vertical one from the scratch back into the camera's
		// texture. Each pass has _Size set to one texel in its direction, 1/256 and 1/128.
		var (source, scratch, horizontalPass) = Graphics.blits[0];
		var (back, target, verticalPass) = Graphics.blits[1];
		Assert.Equal((camera.targetTexture, scratch, camera.targetTexture), (source, back, target));
		Assert.Equal((256, 128, 24), (scratch.width, scratch.height, scratch.depth));
		Assert.Equal((horizontal, 1f / 256), (horizontalPass.shader, horizontalPass.GetFloat("_Size")));
		Assert.Equal((vertical, 1f / 128), (verticalPass.shader, verticalPass.GetFloat("_Size")));
	}
}
