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

	static Transform BlockRoot => GameObject.FindGameObjectWithTag("BlockRoot").transform;

	[Fact]
	public void RunningJumpingRollingAndSlidingWithCooldowns()
	{
		Play.Gameplay(11);
		Play.Leave();
		Assert.Equal(State.Running, Play.State);
		float x = BlockRoot.position.x;
		Host.Frame();
		Assert.True(BlockRoot.position.x < x);

		Host.Press(KeyCode.UpArrow);
		Host.Frames(5);
		Assert.Equal(State.HorizontalJumping, Play.State);
		Assert.True(Play.Position.y > 1);
		Play.Until(() => Play.State == State.HorizontalJumpingRoll);
		Assert.Equal(0f, Play.Position.y);
		Play.Until(() => Play.State == State.Running);

		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.RunAttacking, Play.State);
		Play.Until(() => Play.State == State.Running);
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.Running, Play.State);
		Host.Frames(3);
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.RunAttacking, Play.State);
		Play.Until(() => Play.State == State.Running);

		Host.Press(KeyCode.DownArrow);
		Host.Frame();
		Assert.Equal(State.HorizontalSliding, Play.State);
		Assert.Equal(2f / 3, ((BoxCollider)Play.Hero.collider).size.y, 4);
		Play.Until(() => Play.State == State.Running);
		Assert.Equal(2f, ((BoxCollider)Play.Hero.collider).size.y, 4);

		Host.Frames(10);
		Host.Press(KeyCode.LeftControl);
		Host.Frame();
		Assert.Equal(State.HorizontalJumpAttacking, Play.State);
		Assert.True(Play.Hero.IsAttacking());
		Play.Until(() => Play.State == State.Running);
		Assert.Equal(new Vector3(0, 0, 5), Play.Position);
	}

	[Fact]
	public void RunAttackBreaksObstaclesForPointsAndGrabbersHoldTheHero()
	{
		Play.Gameplay(11);
		Play.Leave();
		Play.Until(() => BlockRoot.position.x < -35);
		int before = int.Parse(Score);
		Host.Press(KeyCode.RightArrow);
		Host.Frame();
		Assert.Equal(State.RunAttacking, Play.State);
		Play.Until(() => Play.State == State.Running);
		Assert.True(int.Parse(Score) >= before + 25);

		Play.Until(() => Play.State == State.Grabbed);
		Assert.Equal(InputHandler.ExpectedInput.GrabJump, Play.Input.m_expectedInput);
		Host.Frames(60);
		Assert.Equal(State.Grabbed, Play.State);
		Host.Press(KeyCode.UpArrow);
		Host.Frame();
		Assert.Equal(State.HorizontalJumping, Play.State);
	}

	[Fact]
	public void HarmfulObstacleKillsAndTheHeroRestartsAtTheCheckpoint()
	{
		Play.Gameplay(10);
		Play.Leave();
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.Dying);
		Assert.InRange(Play.Position.y, 47f, 50f);
		Play.Until(() => Play.State == State.WaitingCheckpoint);
		Assert.Equal(new Vector3(0, 0, 5), Play.Position);
		Assert.Equal(State.WaitingCheckpoint, Play.State);
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
	}

	[Fact]
	public void EnemyKillsAnUnarmedRunnerAndFallingOffScreenKillsAClimber()
	{
		Play.Gameplay(11);
		Play.Leave();
		GameObject enemy = BlockRoot.GetChild(1).Find("Enemy(Clone)").gameObject;
		enemy.transform.position = new Vector3(3, 0, 0);
		Play.Until(() => Play.State == State.Dying);

		Play.Gameplay(10);
		Play.Leave();
		Play.Hero.transform.position = new Vector3(-4, 0, 0);
		Host.Frame();
		Assert.Equal(State.Dying, Play.State);
	}

	[Fact]
	public void BricksFillTheBarAndAFullBarGrantsAPowerUp()
	{
		Play.Gameplay(10);
		Play.Hero.GetComponent<BrickGrabber>().bricksToPowerUp = 1;
		Play.Leave();
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => Bricks == 0 && Play.Hero.IsPowerUpActive());
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.Hero.IsMagnetic());
		Host.Frame();
		Assert.True(GameObject.Find("IconMagnetism").GetComponent<VWidget>().active);
		Assert.False(GameObject.Find("IconShield").GetComponent<VWidget>().active);
		Assert.Equal("Magnetism", GameObject.Find("PowerLabel").GetComponent<VLabel>().text);
		Assert.NotNull(Play.Hero.transform.Find("Model/Armature/base/root/Spine_01/Spine_02/MagnetFX(Clone)"));
		Assert.Equal(PlayerController.PowerUp.Magnetism, Play.Controller.m_activePowerUp);
		Play.Until(() => !Play.Hero.IsMagnetic());
		Host.Frame();
		Assert.Null(Play.Hero.transform.Find("Model/Armature/base/root/Spine_01/Spine_02/MagnetFX(Clone)"));
	}

	[Fact]
	public void CheckpointSavesProgressOffersAPowerUpAndWaitsForAnyKey()
	{
		Play.Gameplay(10);
		Play.Leave();
		Play.Hero.transform.position = new Vector3(-4, 94, 0);
		Host.Hold(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.EnteringCheckpoint);
		Host.Release(KeyCode.UpArrow);
		Play.Until(() => Play.State == State.WaitingCheckpoint);
		Assert.Equal(1, Play.Controller.m_lastCheckpointReached);
		Assert.Equal(Play.Level.m_lastSeed, Play.Controller.m_lastSeed);
		Assert.Equal(1, PlayerPrefs.GetInt("LastCheckpoint"));
		Assert.True(GameObject.Find("Aquire").GetComponent<VWidget>().active);
		Assert.Equal("Checkpoint 1/3", GameObject.Find("CheckpointLabel").GetComponent<VLabel>().text);
		Assert.Equal("Shield", GameObject.Find("PowerName").GetComponent<VLabel>().text);

		Play.Until(() => Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		Host.Press(KeyCode.A);
		Host.Frame();
		Assert.Equal(State.ExitingCheckpoint, Play.State);
		Assert.False(GameObject.Find("Aquire").GetComponent<VWidget>().active);
	}

	[Fact]
	public void LastLifeInInfiniteModeEndsInTheSummary()
	{
		Play.Gameplay(10, story: false);
		for (int life = 3; life > 0; life--)
		{
			Assert.Equal(life.ToString(), GameObject.Find("LivesLabel").GetComponent<VLabel>().text);
			Play.Leave();
			Host.Hold(KeyCode.UpArrow);
			Play.Until(() => Play.State == State.Dying);
			Host.Release(KeyCode.UpArrow);
			Play.Until(() => Application.loadedLevelName != "Gameplay" || Play.Input.m_expectedInput == InputHandler.ExpectedInput.Skip);
		}
		Play.Until(() => Application.loadedLevelName == "Summary");
		Assert.Equal("Summary", Application.loadedLevelName);
		Assert.False(Play.Controller.m_toOutro);
	}
}
