using System.Linq;
using UnityEngine;
using Xunit;
using State = PlayerController.State;

public class GameTests
{
	static Animation ModelAnimation => Play.Hero.transform.Find("Model").GetComponent<Animation>();
	static int Bricks => (int)GameObject.Find("Bricks").GetComponent<VFillingBar>().currentValue;
	static string Score => GameObject.Find("Points").GetComponent<VLabel>().text;

	[Fact]
	public void CharacterSelectionTurnsTheCameraAndLoadsTheIntro()
	{
		Play.Menu();
		Play.Click("Story");
		Play.Until(() => Application.loadedLevelName == "CharacterSelector");
		Transform pivot = GameObject.Find("CameraPivot").transform;

		Host.Press(KeyCode.RightArrow);
		Host.Frames(2);
		Assert.Equal("Select\nKai", GameObject.Find("Select").GetComponent<VButton>().text);
		Assert.NotEqual(Quaternion.identity, pivot.localRotation);
		Play.Until(() => pivot.localRotation == Quaternion.AngleAxis(-90, Vector3.up));
		Host.Frame();

		Host.Press(KeyCode.Return);
		Play.Until(() => Application.loadedLevelName == "Intro");
		Assert.Equal(1, Play.Controller.m_selectedCharacter);
	}

	[Fact]
	public void DialogPausesTheGameUntilAKeyPassesTheLastNode()
	{
		Play.Menu();
		Play.Controller.m_selectedCharacter = 3;
		Host.LoadScene("Intro");
		Host.Frame();
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal("Intro1", GameObject.Find("LeftText").GetComponent<VLabel>().text);
		Assert.Equal("Cole", GameObject.Find("LeftName").GetComponent<VLabel>().text);
		Assert.Equal("FaceCole", GameObject.Find("LeftPicture").GetComponent<VTexture>().texture.name);

		Host.Press(KeyCode.Space);
		Host.Frame();
		Assert.Equal("Intro2", GameObject.Find("RightText").GetComponent<VLabel>().text);
		Assert.Equal("FaceCole", GameObject.Find("RightPicture").GetComponent<VTexture>().texture.name);
		Assert.Equal("Intro", Application.loadedLevelName);

		Host.Press(KeyCode.Space);
		Play.Until(() => Application.loadedLevelName == "Gameplay");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void TheSelectedHeroIsBuiltWithItsMaterialsAndPlaysSideClips()
	{
		Play.Menu();
		Play.Controller.m_selectedCharacter = 2;
		Play.Controller.m_digiverse = true;
		Play.Controller.m_lastSeed = 10;
		Host.LoadScene("GameplayDigiverso");
		Host.Frame();
		Transform hero = Play.Hero.transform;
		Assert.Single(hero.Cast<Transform>().Where(t => t.name == "Model"));
		Assert.Equal(2, hero.GetComponent<CharacterSelector>().m_selectedCharacter);
		Assert.Equal("SlashJay", hero.Find("LeftAttackPlane").renderer.material.mainTexture.name);
		Assert.True(hero.Find("Spinjitsu/Particles2").gameObject.activeSelf);
		Assert.Single(hero.Find("Model/Armature/base/root/Spine_01/weapon").Cast<Transform>());
		Assert.False(hero.Find("Model/Cylinder001").renderer.enabled);

		Play.Click("Resume");
		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		Play.Leave();
		Host.Frame();
		Assert.True(ModelAnimation["grab_left"].time > 0);
		Assert.Equal(0f, ModelAnimation["grab_right"].time);
	}

	[Fact]
	public void LevelIsLaidFromTheSeedWithMocksSwappedAndRegeneratesTheSame()
	{
		Play.Gameplay(10);
		Transform root = GameObject.FindGameObjectWithTag("BlockRoot").transform;
		string[] layout = root.Cast<Transform>().Select(t => t.name + t.position).ToArray();
		Assert.Equal(new[] { "Checkpoint(Clone)", "ClimbBlock(Clone)", "ClimbBlock(Clone)", "Checkpoint(Clone)" }, root.Cast<Transform>().Select(t => t.name));
		Assert.Equal(100f, root.GetChild(3).position.y);
		Transform block = root.GetChild(1);
		Assert.NotNull(block.Find("Brick(Clone)"));
		Assert.Null(block.Find("Brick"));
		Assert.Equal(2, block.Cast<Transform>().Where(t => t.GetComponent<GraphicBlock>() != null).Sum(t => t.GetComponent<GraphicBlock>().m_size));
		Assert.False(Play.Level.IsGeneratingLevel());

		Play.Level.Regenerate();
		Host.Frames(10);
		Assert.Equal(layout, root.Cast<Transform>().Select(t => t.name + t.position).ToArray());
	}

	[Fact]
	public void ClimbingJumpingAndAttackingOnTheWalls()
	{
		Play.Gameplay(10);
		Play.Leave();
		Assert.Equal(new Vector3(-4, 29, 0), Play.Position);
		Transform rail = GameObject.FindGameObjectWithTag("CameraRail").transform;

		Host.Hold(KeyCode.UpArrow);
		Host.Frames(15);
		Assert.Equal(State.Climbing, Play.State);
		Assert.True(Play.Position.y > 31);
		Assert.True(rail.position.y > 31);
		Host.Release(KeyCode.UpArrow);
		Host.Frame();
		Assert.Equal(State.Idle, Play.State);

		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.Jumping, Play.State);
		Play.Until(() => Play.State == State.Idle);
		Assert.Equal(4f, Play.Position.x);

		Host.Press(KeyCode.LeftControl);
		Host.Frame();
		Assert.True(Play.Hero.IsAttacking());
		Play.Until(() => Play.State == State.Idle);
		Assert.Equal(-4f, Play.Position.x);
		Assert.False(Play.Hero.IsAttacking());
	}
}
