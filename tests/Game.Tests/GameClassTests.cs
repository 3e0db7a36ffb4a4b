/*
 * Tests the client classes that the scenes draw with, stepping PlayerLoop frames directly with no
 * server. SpriteAnimation is run against a recorder that takes the key-frame callbacks.
 * EffectSprite, BattleCard and BackgroundSprite are checked through the mesh and material of their
 * GameObject. MGUIManager's private GetTagColor is reached by reflection. The card test seeds the
 * private dictionaries of the MLDB and MGUIManager singletons with reflection instead of loading
 * game data. The "Client" collection keeps these tests from running in parallel with the other
 * tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CSNetBase;
using MGameDefines;
using MGUIElements;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	// The game-side classes that the scenes rest on: key-frame animation, the battle card and background sprites,
	// colour tags.
	[Collection("Client")]
	public class GameClassTests
	{
		/// <summary>
		/// Keeps only the last scale, colour and translation set. Effects, sounds and sprites are
		/// logged as prefixed strings in call order, so a test can compare the order of events.
		/// </summary>
		private class KeyFrameRecorder : IKeyFrameCallback
		{
			public List<string> mlEvents = new List<string>();
			public Vector2 mScale;
			public Color mColor;
			public Vector3 mTrans;

			public void SetScale(Vector2 scale) { mScale = scale; }
			public void SetColor(Color c) { mColor = c; }
			public void SetTrans(Vector3 trans) { mTrans = trans; }
			public void PlayEffect(string effect, Vector3 offset, float life) { mlEvents.Add("effect:" + effect); }
			public void PlaySound(string sName) { mlEvents.Add("sound:" + sName); }
			public void PlaySprite(SpriteEffect sprite) { mlEvents.Add("sprite:" + sprite.spritePath); }
		}

		/// <summary>
		/// Gives a uniform scale, white at the given alpha, and a move along x only. The effect is
		/// left unset.
		/// </summary>
		private static SpriteKeyFrame Key(float time, float scale, float alpha, float transX, string sound)
		{
			SpriteKeyFrame key = new SpriteKeyFrame();
			key.keyTime = time;
			key.scale = new Vector2(scale, scale);
			key.color = new Color(1, 1, 1, alpha);
			key.trans = new Vector3(transX, 0, 0);
			key.sound = sound;
			return key;
		}

		/// <summary>
		/// mTimeSpan is the length of the whole sequence, and the keys are kept in the order given.
		/// </summary>
		private static SpriteAnimSequence Sequence(float span, params SpriteKeyFrame[] keys)
		{
			SpriteAnimSequence seq = new SpriteAnimSequence();
			seq.name = "test";
			seq.mTimeSpan = span;
			seq.mKeyFrames.AddRange(keys);
			return seq;
		}

		/// <summary>
		/// The tests read the result back through go.renderer.materials and the MeshFilter's mesh.
		/// </summary>
		private static GameObject SpriteObject(Type behaviour)
		{
			GameObject go = new GameObject("sprite");
			go.AddComponent<MeshFilter>();
			go.AddComponent<MeshRenderer>();
			go.AddComponent(behaviour);
			return go;
		}

		/// <summary>
		/// Steps the engine loop directly, not through Player.
		/// </summary>
		private static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				PlayerLoop.RunFrame();
			}
		}

		/// <summary>
		/// Returns the field's object itself, so the card helper can write into the dictionaries.
		/// If there is no such field, GetField gives null and the call throws.
		/// </summary>
		private static T PrivateField<T>(object owner, string name)
		{
			return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
		}

		// A card base row and its atlas image, as MLDB and MGUIManager hold them after loading.
		private static Texture2D AddCardWithImage(uint nCardId, string sGroup, string sElement, Rect texCoords, Vector2 size)
		{
			// Only the ID and the big image group and element are set; the other fields keep their
			// defaults.
			MGameDefines.CardBase row = new MGameDefines.CardBase();
			row.ID = nCardId;
			row.BigGroup = sGroup;
			row.BigElement = sElement;
			PrivateField<Dictionary<uint, MGameDefines.CardBase>>(MLDB.Instance, "mDictCardBases")[nCardId] = row;

			// The texture path built here is also the key under which the texture unit is stored
			// below.
			MImageGroup group = new MImageGroup();
			group.sTexPath = "UIRes/" + sGroup;
			MImageElement element = new MImageElement();
			element.Name = sElement;
			element.texCoords = texCoords;
			element.pixelSize = size;
			group.mDictElements[sElement] = element;
			PrivateField<Dictionary<string, MImageGroup>>(MGUIManager.Instance, "mDictWindowRes")[sGroup] = group;

			// The returned texture is what the card test expects, by reference, as the material's
			// main texture.
			Texture2D tex = new Texture2D();
			tex.name = sGroup;
			ImageResUnit unit = new ImageResUnit();
			unit.msKey = group.sTexPath;
			unit.mTexRes = tex;
			PrivateField<Dictionary<string, ImageResUnit>>(MGUIManager.Instance, "mDictImageGroupTex")[group.sTexPath] = unit;
			return tex;
		}

		[Fact]
		public void SpriteAnimationFiresKeyFramesInTimeOrderAndEnds()
		{
			PlayerLoop.Reset();
			KeyFrameRecorder target = new KeyFrameRecorder();
			SpriteKeyFrame middle = Key(0.5f, 2, 1, 0.5f, "k1");
			middle.effect = "Effect/fx";
			// A 1-second sequence with keys at 0, 0.5 and 1.0. The middle key also carries an
			// effect.
			SpriteAnimation anim = new SpriteAnimation(Sequence(1.0f, Key(0, 1, 0, 0, "k0"), middle, Key(1.0f, 3, 1, 1, "k2")), target);

			bool bSawHalfWay = false;
			// The bound of 100 frames ends the loop even if the animation never stops.
			for (int i = 0; i < 100 && anim.IsPlaying(); i++)
			{
				PlayerLoop.RunFrame();
				anim.Update();
				// A scale from 1.2 to 1.8 lies between the first two keys, where x moves from 0 to
				// 0.5 as scale goes from 1 to 2. So trans equals (scale − 1) × 0.5; for example, a
				// scale of 1.4 gives 0.2.
				if (target.mScale.x > 1.2f && target.mScale.x < 1.8f)
				{
					bSawHalfWay = true;
					Assert.Equal((target.mScale.x - 1) * 0.5f, target.mTrans.x, 3);
				}
			}

			Assert.False(anim.IsPlaying());
			Assert.True(bSawHalfWay);
			// Within one key frame the effect comes before the sound.
			Assert.Equal(new[] { "sound:k0", "effect:Effect/fx", "sound:k1", "sound:k2" }, target.mlEvents.ToArray());
			Assert.Equal(3, target.mScale.x);
			Assert.Equal(1, target.mTrans.x);
			Assert.Equal(1, target.mColor.a);

			// Updating a finished animation fires nothing again.
			anim.Update();
			Assert.Equal(4, target.mlEvents.Count);
		}

		[Fact]
		public void SpriteAnimationMovesAnEffectSpriteToItsLastKeyFrame()
		{
			PlayerLoop.Reset();
			GameObject go = SpriteObject(typeof(EffectSprite));
			go.transform.position = new Vector3(100, 200, 1);
			EffectSprite sprite = go.GetComponent<EffectSprite>();
			sprite.InitSprite(null, new Vector3(50, 40, 0));
			sprite.PlaySpriteAnim(new SpriteAnimation(Sequence(0.5f, Key(0, 1, 0, 0, null), Key(0.5f, 2, 1, 0.1f, null)), sprite));

			Frames(2);
			Assert.True(sprite.IsPlaying());
			// After two frames the alpha is still nearer key 0's 0 than key 1's 1.
			Assert.True(go.renderer.materials[0].color.a < 0.5f);
			Frames(30);

			Assert.False(sprite.IsPlaying());
			// The scale-2 key gives x and y of 2, and z stays 1.
			Assert.Equal(new Vector3(2, 2, 1), go.transform.localScale);
			Assert.Equal(1, go.renderer.materials[0].color.a);
			// Translation is a fraction of the screen width: 0.1 moves x from 100 by 0.1 ×
			// Screen.width, and y and z stay where they were.
			Assert.Equal(new Vector3(100 + 0.1f * Screen.width, 200, 1), go.transform.position);
		}

		[Fact]
		public void UnknownAnimationDoesNotHoldTheScene()
		{
			PlayerLoop.Reset();
			KeyFrameRecorder target = new KeyFrameRecorder();
			// An unknown name gives an animation that is not playing, so anything that waits for
			// it to end goes on at once.
			SpriteAnimation anim = new SpriteAnimation("no_such_animation", target);
			Assert.False(anim.IsPlaying());
			anim.Update();
			Assert.Empty(target.mlEvents);
		}

		[Fact]
		public void BattleCardShowsTheBigImageOfItsCardBaseRow()
		{
			PlayerLoop.Reset();
			// The rect gives u from 0.25 to 0.5 and v from 0.5 to 1.0, which are the only uv
			// values allowed below. The image is 200 × 300 pixels.
			Texture2D tex = AddCardWithImage(91001, "Card_TestBig", "c1", new Rect(0.25f, 0.5f, 0.25f, 0.5f), new Vector2(200, 300));
			GameObject go = SpriteObject(typeof(BattleCard));
			BattleCard card = go.GetComponent<BattleCard>();
			card.InitCard(MEBattleCardSide.MEBattleCardSide_Left, null);

			Assert.True(card.SetCardID(91001));
			Assert.Equal(91001u, card.mnCardID);
			Assert.Same(tex, go.renderer.materials[0].mainTexture);
			Mesh mesh = go.GetComponent<MeshFilter>().mesh;
			// The vertices sit at half the pixel size, 100 and 150, times Screen.width / 960,
			// around the object's origin.
			float scale = Screen.width / 960.0f;
			foreach (Vector3 v in mesh.vertices)
			{
				Assert.Equal(100 * scale, Math.Abs(v.x), 3);
				Assert.Equal(150 * scale, Math.Abs(v.y), 3);
			}
			foreach (Vector2 uv in mesh.uv)
			{
				Assert.True(uv.x == 0.25f || uv.x == 0.5f);
				Assert.True(uv.y == 0.5f || uv.y == 1.0f);
			}

			// An id with no card base row returns false and keeps the earlier id and texture.
			Assert.False(card.SetCardID(91999));
			Assert.Equal(91001u, card.mnCardID);
			Assert.Same(tex, go.renderer.materials[0].mainTexture);
		}

		[Fact]
		public void BattleCardRestsOnItsSideAndItsDepthFlipsBack()
		{
			PlayerLoop.Reset();
			GameObject left = SpriteObject(typeof(BattleCard));
			left.GetComponent<BattleCard>().InitCard(MEBattleCardSide.MEBattleCardSide_Left, null);
			GameObject right = SpriteObject(typeof(BattleCard));
			// The right card starts at screen centre with depth 0.5, which InitCard keeps.
			right.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 0.5f);
			BattleCard card = right.GetComponent<BattleCard>();
			card.InitCard(MEBattleCardSide.MEBattleCardSide_Right, null);

			Assert.True(left.transform.position.x < Screen.width / 2);
			Assert.True(right.transform.position.x > Screen.width / 2);
			Assert.Equal(0.5f, right.transform.position.z);

			Vector3 rest = right.transform.position;
			// SetTrans counts x in screen widths from the rest position, so −0.5 moves the card
			// half a screen left.
			card.SetTrans(new Vector3(-0.5f, 0, 0));
			Assert.Equal(rest.x - Screen.width / 2, right.transform.position.x, 3);
			card.SetTrans(Vector3.zero);
			Assert.Equal(rest, right.transform.position);

			// FlipDepth negates z. RestoreDepth brings it back and does nothing when called a
			// second time.
			card.FlipDepth();
			Assert.Equal(-0.5f, right.transform.position.z);
			card.RestoreDepth();
			Assert.Equal(0.5f, right.transform.position.z);
			card.RestoreDepth();
			Assert.Equal(0.5f, right.transform.position.z);
			// SetDepth changes the depth that a later SetTrans keeps.
			card.SetDepth(-2.0f);
			card.SetTrans(Vector3.zero);
			Assert.Equal(-2.0f, right.transform.position.z);
		}

		[Fact]
		public void BackgroundWalkScrollsTheImageThenStops()
		{
			PlayerLoop.Reset();
			GameObject go = SpriteObject(typeof(BackgroundSprite));
			go.transform.position = new Vector3(Screen.width / 2, Screen.height / 2, 3);
			BackgroundSprite bg = go.GetComponent<BackgroundSprite>();
			bg.InitSprite(1024, 512, 1.1f);
			Texture2D tex = new Texture2D();
			bg.SetSpriteTexture(new MImageDisplay(tex, new Rect(0, 0, 1, 0.5f), new Vector2(1024, 512)));
			Mesh mesh = go.GetComponent<MeshFilter>().mesh;
			// The distance between vertex 0 and vertex 1 is 1024 × 1.1 × Screen.width / 960.
			Assert.Equal(1024 * 1.1f * Screen.width / 960.0f, mesh.vertices[0].x - mesh.vertices[1].x, 2);
			Assert.Same(tex, go.renderer.materials[0].mainTexture);
			Assert.False(bg.IsPlaying());

			bg.WalkIn();
			Assert.True(bg.IsPlaying());
			Assert.False(bg.CanRunItemNode());
			// Forty frames into the walk it is still playing, item nodes may run, and the uv
			// window has scrolled while staying one unit wide.
			Frames(40);
			Assert.True(bg.IsPlaying());
			Assert.True(bg.CanRunItemNode());
			Assert.True(mesh.uv[1].x > 0);
			Assert.Equal(1, mesh.uv[0].x - mesh.uv[1].x, 3);
			Frames(30);
			Assert.False(bg.IsPlaying());
			Assert.False(bg.CanRunItemNode());

			// Waiting plays again and ends within 35 frames.
			bg.Waiting();
			Assert.True(bg.IsPlaying());
			Frames(35);
			Assert.False(bg.IsPlaying());
		}

		[Fact]
		public void ColourTagLetterGivesTheTextColour()
		{
			// The second argument is a ref Color, and Invoke writes its new value back into
			// args[1].
			MethodInfo getTagColor = typeof(MGUIManager).GetMethod("GetTagColor", BindingFlags.Instance | BindingFlags.NonPublic);
			object[] args = new object[] { "Rwarning", Color.white };
			// "R" in front gives red. Below, "G" gives green above red. A leading space or an
			// empty string returns false.
			Assert.True((bool)getTagColor.Invoke(MGUIManager.Instance, args));
			Color red = (Color)args[1];
			Assert.True(red.r > 0.9f && red.g < 0.5f && red.b < 0.5f);

			args = new object[] { "Gok", Color.white };
			Assert.True((bool)getTagColor.Invoke(MGUIManager.Instance, args));
			Assert.True(((Color)args[1]).g > ((Color)args[1]).r);

			Assert.False((bool)getTagColor.Invoke(MGUIManager.Instance, new object[] { " 20", Color.white }));
			Assert.False((bool)getTagColor.Invoke(MGUIManager.Instance, new object[] { string.Empty, Color.white }));
		}
	}
}
