using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests
{
	// The arena after the title panel and the fight tutorial's three pages (or the first ones): the player's
	// robot, the selected one or the given robot file of Resources put in the robots folder and selected.
	static RobotMember Fight(string robot = null, int waveLevel = 0, int pages = 3)
	{
		Game.Start();
		if (robot != null)
		{
			string file = Path.GetFileName(robot) + ".bytes";
			File.WriteAllBytes(GameSave.robotsDir + "/" + file, ((TextAsset)Resources.Load(robot)).bytes);
			GameSave.Instance.WriteFile("/robot select", file);
		}
		GameSave.Instance.WriteFile("/waveLevel", waveLevel);
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		for (int i = 0; i < pages; i++) Host.Exec("tap /UICamera/Next");
		return RobotUI.Instance.member;
	}

	// The start a new user sees: the title panel, a tap into wave 1, pause, and the lab through preScene.
	[Fact]
	public void TitleTapStartsWaveOneAndPauseLeadsToLab()
	{
		Game.Start();
		Host.Frames(5);
		Assert.Equal("Game 1", Application.loadedLevelName);
		Assert.True(Host.Find("/UICamera/MainPanel/backBoard").activeInHierarchy);

		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.False(Host.Find("/UICamera/MainPanel").activeInHierarchy);
		RobotMember player = RobotUI.Instance.member;
		Assert.NotNull(player);
		Assert.False(player.boolAI);
		Assert.Contains(player, RobotList.Instance.blueTeam);
		Assert.NotEmpty(RobotList.Instance.redTeam);
		Assert.Equal(0, WaveManager.Instance.waveLevel);

		// The first game shows the fight tutorial; its next button turns its three pages.
		for (int i = 0; i < 3; i++) Host.Exec("tap /UICamera/Next");
		Assert.False(HelpManager.Instance.enabled);

		Host.Exec("tap /UICamera/RobotUI/ESC");
		Assert.True(PauseDlg.Instance.enabled);
		Assert.Equal(0, Time.timeScale);
		Host.Exec("tap /UICamera/PauseDlg/Lab");
		Host.Frames(5);
		Assert.Equal("ManEditor", Application.loadedLevelName);
		Assert.Empty(EngineHost.exceptions);
	}

	// The last death of the wave shows the score dialog, pays the win bonus it shows and saves the next
	// level; its next button starts level 2.
	[Fact]
	public void ClearingTheWaveWinsTheLevel()
	{
		Fight();
		for (int k = 0; k < 3 && !ScoreDlg.Instance.enabled; k++)
		{
			WaveManager.Instance.KillAllEnemy();
			Host.Frames(200);
		}
		Assert.True(ScoreDlg.Instance.enabled);
		Assert.Equal("Win Level 1", ScoreDlg.Instance.title.text);
		Assert.True(CrossScene.Instance.coins > 0);
		Assert.Equal(ScoreDlg.Instance.totalBonus.number, CrossScene.Instance.coins);
		int saved = 0;
		GameSave.Instance.ReadFile("/waveLevel", ref saved);
		Assert.Equal(1, saved);

		Host.Exec("tap /UICamera/ScoreDlg/Next");
		Host.Frames(30);
		Assert.False(ScoreDlg.Instance.enabled);
		Assert.StartsWith("Level 2", Host.Find("/InforUI").guiText.text);
		Assert.NotEmpty(RobotList.Instance.redTeam);
		Assert.Empty(EngineHost.exceptions);
	}

	// W walks the whole robot along its heading; the mouse turns it and its wheel zooms the camera.
	[Fact]
	public void KeysWalkAndMouseTurns()
	{
		RobotMember player = Fight();
		Transform shoulder = player.transform.Find("Shoulder");
		Vector3 start = player.bodyMove.leg.position, onLeg = shoulder.position - start;
		Host.Exec("keydown W");
		Host.Frames(20);
		Host.Exec("keyup W");
		Assert.True(Vector3.Distance(start, player.bodyMove.leg.position) > 1);
		Assert.True(Vector3.Distance(onLeg, shoulder.position - player.bodyMove.leg.position) < 0.01f);

		float rotY = player.bodyMove.rotY;
		Host.Exec("move 300 300");
		Assert.NotEqual(rotY, player.bodyMove.rotY);
		float distance = RobotUI.Instance.cameraDis;
		Host.Exec("scroll 1");
		Assert.Equal(distance - 0.4f, RobotUI.Instance.cameraDis, 4);
		Assert.Empty(EngineHost.exceptions);
	}

	// A tap on the health bar raises the supply panel, on the fight tutorial's supply page too;
	// buying with no coins is refused and opens the coin dialog, which cancel closes.
	[Fact]
	public void SupplyRefusesWithoutCoins()
	{
		RobotMember player = Fight(pages: 2);
		Assert.True(HelpManager.Instance.enabled);
		Host.Exec("tap /UICamera/RobotUI/StatePanel");
		Host.Frames(15);
		Assert.True(Host.Find("/UICamera/RobotUI/SupplyPanel/Health").activeInHierarchy);

		player.health = player.maxHealth / 2;
		Host.Exec("tap /UICamera/RobotUI/SupplyPanel/Health");
		Assert.Equal(player.maxHealth / 2, player.health);
		Assert.True(Host.Find("/UICamera/CoinDlg").activeInHierarchy);
		Host.Exec("tap /UICamera/CoinDlg/Cancel");
		Assert.False(Host.Find("/UICamera/CoinDlg").activeInHierarchy);
		Assert.Empty(EngineHost.exceptions);
	}

	// The wave's first enemy; still, every enemy stays where it is (stopped: nothing slows a body down) and
	// leaves the player alone.
	static RobotMember Enemy(bool still = true)
	{
		foreach (RobotMember m in RobotList.Instance.redTeam)
		{
			m.GetComponent<RobotAI>().enabled = !still;
			if (still) m.bodyMove.legRigid.velocity = Vector3.zero;
		}
		return RobotList.Instance.redTeam.First(m => m.creator == WaveManager.Instance.birthPoints[0]);
	}

	// Steps frames until the condition holds, at most the given number.
	static bool Until(Func<bool> done, int frames)
	{
		for (int i = 0; i < frames && !done(); i++) Host.Frames(1);
		return done();
	}

	static float Distance(RobotMember a, RobotMember b) { return Vector3.Distance(a.bodyMove.leg.position, b.bodyMove.leg.position); }
	static T Find<T>(Func<T, bool> which) where T : UnityEngine.Object { return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(which); }
	static string Text(string path) { return Host.Find(path).GetComponent<TextMesh>().text; }

	// Turns and pitches the player by the mouse (10 px a degree) to look from its leg, or from the given
	// part, at the target, off degrees past it to the left. A part off the leg moves as the robot turns, so
	// it is aimed three times over.
	static void Face(RobotMember player, Vector3 target, float off = 0, Transform from = null)
	{
		for (int i = 0; i < (from ? 3 : 1); i++)
		{
			Vector3 d = target - (from ?? player.bodyMove.leg).position;
			float turn = Mathf.DeltaAngle(player.bodyMove.rotY, Mathf.Atan2(-d.z, d.x) * Mathf.Rad2Deg + off);
			float pitch = Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg - player.bodyMove.pitch;
			Host.Exec(FormattableString.Invariant($"move {Input.mousePosition.x + turn * 10} {Input.mousePosition.y + pitch * 10}"));
			Host.Frames(10);
		}
	}

	// Faces the target and walks with W until the leg is within reach of it.
	static void WalkTo(RobotMember player, Vector3 target, float reach)
	{
		Face(player, target);
		Host.Exec("keydown W");
		Until(() => Vector3.Distance(Vector3.Scale(target - player.bodyMove.leg.position, new Vector3(1, 0, 1)), Vector3.zero) < reach, 150);
		Host.Exec("keyup W");
	}

	// The first blow of an attack on another robot's part: its impact and the anim's damage rate then.
	class Impact : MonoBehaviour
	{
		public Vector3 force; public float rate; public bool touched;
		void OnCollisionEnter(Collision c)
		{
			MeleeObj self = GetComponent<MeleeObj>();
			BodyObj part = c.collider.GetComponent<BodyObj>();
			if (!part || part.member == self.member) return;
			touched = true;
			if (self.member.animSet.playingAnim == null || force != Vector3.zero) return;
			force = c.impactForceSum;
			rate = self.member.animSet.playingAnim.GetDamageRate();
		}
	}

	// A swipe plays the attack of its direction and none while one plays; a short one a random
	// attack; the super pad the super attack for fuel, refused when short; E a random attack.
	[Fact]
	public void SwipesPlayTheAttackOfTheirDirection()
	{
		RobotMember player = Fight();
		Enemy();
		AnimSet anims = player.animSet;
		// A slow swipe plays its attack once: its later drags and its release play nothing more.
		Host.Exec("drag /UICamera/RobotUI/AttackPad 0 200 60");
		Host.Frames(1);
		Assert.Null(anims.playingAnim);
		Host.Exec("drag /UICamera/RobotUI/AttackPad 200 0 3");
		Assert.Same(anims.attackAnims[3], anims.playingAnim);
		Assert.Equal(RobotMove.State.Attack, player.bodyMove.state);
		Host.Exec("drag /UICamera/RobotUI/AttackPad -200 0 3");
		Assert.Same(anims.attackAnims[3], anims.playingAnim);
		Host.Frames(30);
		Assert.Null(anims.playingAnim);
		Host.Exec("drag /UICamera/RobotUI/AttackPad 0 200 3");
		Assert.Same(anims.attackAnims[0], anims.playingAnim);
		Host.Frames(30);
		Host.Exec("drag /UICamera/RobotUI/AttackPad 2 1 2");
		Assert.Contains(anims.playingAnim, anims.attackAnims);
		Host.Frames(30);

		float fuel = player.fuel;
		Host.Exec("tap /UICamera/RobotUI/SuperPad");
		Assert.Same(anims.superAttack, anims.playingAnim);
		Assert.True(player.boolSuper);
		Assert.True(player.fuel < fuel);
		Host.Frames(60);
		player.fuel = 1;
		Host.Exec("tap /UICamera/RobotUI/SuperPad");
		Assert.Null(anims.playingAnim);
		Assert.Equal("Not Enough Fuel", Text("/UICamera/WarrningUI"));

		Host.Exec("key E");
		Assert.Contains(anims.playingAnim, anims.attackAnims);
		Assert.Empty(EngineHost.exceptions);
	}

	// The blade walked into an enemy does nothing outside an attack; a swipe at an enemy in reach
	// damages it by impact x difficulty x anim rate, stuns it, pushes it along the blow and shows the hit text.
	[Fact]
	public void SwipeAtAnEnemyInReachDamagesStunsAndPushesIt()
	{
		RobotMember player = Fight();
		RobotMember enemy = Enemy();
		MeleeObj blade = player.melees[0];
		Impact impact = blade.gameObject.AddComponent<Impact>();
		float health = enemy.health;
		WalkTo(player, enemy.bodyMove.leg.position, 2.3f);
		Assert.True(impact.touched);
		Assert.Equal(health, enemy.health);

		// Turned so the enemy is on the side the blade swings to.
		Face(player, enemy.bodyMove.leg.position, 50);
		Host.Exec("drag /UICamera/RobotUI/AttackPad 0 200 3");
		Assert.True(Until(() => enemy.health < health, 20));
		float damage = 0.04f * impact.force.magnitude * blade.Difficult * impact.rate * blade.baseDamage * 3;
		Assert.True(damage > 0.5f);
		Assert.InRange(enemy.health, health - damage - 0.001f, health - damage + 0.001f);
		Assert.False(enemy.bodyMove.CanMove());
		Assert.True(Vector3.Dot(enemy.bodyMove.legRigid.velocity, -impact.force) > 0);
		Assert.NotNull(Find<HitText>(h => h.gameObject.activeInHierarchy && h.GetComponent<TextMesh>().text == damage.ToString("F1")));
		Assert.Empty(EngineHost.exceptions);
	}

	// Q fires the cannon for fuel (its ball flies) and runs the thrust; C held opens the shield
	// solid, drains power and closes it when power runs out; a shot without fuel is refused.
	[Fact]
	public void WeaponsFireAndShieldDrainsPower()
	{
		RobotMember player = Fight("enemy/boss/boss");
		Enemy();
		Host.Frames(60);
		float fuel = player.fuel;
		Host.Exec("key Q");
		CannonBall ball = Find<CannonBall>(b => b.teamMember == player);
		Assert.True(player.fuel <= fuel - 20);
		Vector3 from = ball.transform.position;
		Host.Frames(2);
		Assert.True(Vector3.Distance(from, ball.transform.position) > 0.5f);

		EnergyShield shield = player.shields[0].energy;
		player.power = 10;
		Host.Exec("keydown C");
		Assert.True(shield.enabled);
		Assert.False(shield.collider.isTrigger);
		float power = player.power;
		Host.Frames(3);
		Assert.True(player.power < power);
		Assert.True(Until(() => !shield.enabled, 30));
		Assert.Equal(0, player.power);
		Assert.True(shield.collider.isTrigger);
		Host.Exec("keyup C");

		Host.Frames(60);
		player.fuel = 1;
		Func<int> balls = () => UnityEngine.Object.FindObjectsOfType(typeof(CannonBall)).Cast<CannonBall>().Count(b => b.teamMember == player);
		int shot = balls();
		Host.Exec("key Q");
		Assert.Equal("Not Enough Fuel", Text("/UICamera/WarrningUI"));
		Assert.Equal(shot, balls());
		Assert.Empty(EngineHost.exceptions);
	}

	// Q fires, once loaded (3 s), three rockets that turn to the nearest enemy and hurt it, and a
	// machine gun that keeps firing while held, whose bullets hurt the enemy they meet.
	[Fact]
	public void RocketsAndMachineGunHitTheEnemy()
	{
		RobotMember player = Fight("enemy/gun/rocket");
		RobotMember enemy = Enemy();
		// Turned away: the gun's bullets miss, the rockets find the enemy themselves.
		Face(player, enemy.bodyMove.leg.position, 30);
		Until(() => Time.time > 3.1f, 90);
		float health = enemy.health;
		Host.Exec("key Q");
		Rocket[] rockets = UnityEngine.Object.FindObjectsOfType(typeof(Rocket)).Cast<Rocket>().Where(r => r.teamMember == player).ToArray();
		Assert.Equal(3, rockets.Length);
		Assert.True(Until(() => enemy.health < health, 60));
		Assert.Contains(rockets, r => !r);

		// The gun sits at the side: turned so that its line goes through the enemy.
		Host.Frames(30);
		Face(player, enemy.bodyMove.leg.position, 0, player.GetComponentInChildren<MachineGun>().transform);
		health = enemy.health;
		Host.Exec("keydown Q");
		Host.Frames(15);
		Host.Exec("keyup Q");
		Assert.True(UnityEngine.Object.FindObjectsOfType(typeof(Bullet)).Cast<Bullet>().Count(b => b.teamMember == player) > 2);
		Assert.True(Until(() => enemy.health < health, 30));
		Assert.Empty(EngineHost.exceptions);
	}

	// A cannon ball that bursts on an enemy hurts it by at most baseDamage*Difficult/(0.1+distance)
	// for each of its parts within range of the burst, and the blast (ForceWave) pushes the enemy away.
	[Fact]
	public void CannonBlastFallsOffWithDistance()
	{
		RobotMember player = Fight("enemy/boss/boss");
		RobotMember enemy = Enemy();
		WalkTo(player, enemy.bodyMove.leg.position, 6.5f);
		Face(player, enemy.bodyMove.leg.position, 0, player.GetComponentInChildren<Cannon>().transform);
		Until(() => Time.time > 2.1f, 60);
		float ground = enemy.bodyMove.leg.position.y;
		Host.Exec("key Q");
		Burst burst = Find<CannonBall>(b => b.teamMember == player && b.enabled).gameObject.AddComponent<Burst>();
		burst.enemy = enemy;
		Assert.True(Until(() => burst.blast > 0, 30));
		Assert.InRange(burst.before - burst.after, 0.1f, burst.blast + 0.001f);
		Host.Frames(3);
		Assert.True(Vector3.Dot(enemy.bodyMove.legRigid.velocity, enemy.bodyMove.leg.position - burst.transform.position) > 0);

		// Once it may walk again, its AI walks it back to its ground at walking speed at most (a frame
		// holds up to two fixed steps).
		enemy.GetComponent<RobotAI>().enabled = true;
		Assert.True(Until(() => enemy.bodyMove.CanMove(), 60));
		for (int i = 0; i < 30; i++)
		{
			float y = enemy.bodyMove.leg.position.y;
			Host.Frames(1);
			Assert.True(Mathf.Abs(enemy.bodyMove.leg.position.y - y) <= 2 * Time.fixedDeltaTime * enemy.bodyMove.moveSpeed + 0.001f);
		}
		Assert.Equal(ground, enemy.bodyMove.leg.position.y, 2);
		Assert.Empty(EngineHost.exceptions);
	}

	// Sees a cannon ball burst: the enemy's health before and just after, and the blast its parts in range take.
	class Burst : MonoBehaviour
	{
		public RobotMember enemy; public float before, after, blast;
		void FixedUpdate() { before = enemy.health; }
		void OnCollisionEnter(Collision c)
		{
			CannonBall ball = GetComponent<CannonBall>();
			if (blast > 0) return;
			// Pieces cut off (by this blow too) take no damage.
			foreach (Collider part in Physics.OverlapSphere(transform.position, ball.damageRange))
				if (part.GetComponent<BodyObj>() && part.GetComponent<BodyObj>().member == enemy && !part.GetComponent<BodyObj>().preCutObj)
					blast += ball.baseDamage * ball.Difficult / (0.1f + Vector3.Distance(transform.position, part.transform.position));
			after = enemy.health;
		}
	}

	// A melee enemy picks the player, the nearest robot of the other team, walks up to it,
	// attacks in melee range and shoves itself off when too close.
	[Fact]
	public void MeleeEnemyApproachesAttacksAndBacksOff()
	{
		RobotMember player = Fight();
		RobotMember enemy = Enemy(still: false);
		// Its first look, at its birth, found no robot of the other team; it looks again each second.
		Assert.True(Until(() => enemy.GetComponent<RobotAI>().focusEnemy == player.bodyMove.leg, 40));
		float start = Distance(player, enemy);
		Assert.True(Until(() => Distance(player, enemy) < start - 1, 200));

		enemy.bodyMove.leg.position = player.bodyMove.leg.position + new Vector3(3, 0, 0);
		// It waits 3 s after its last anim and winds up for 1 s.
		Assert.True(Until(() => enemy.animSet.playingAnim != null && enemy.animSet.playingAnim.boolAttack, 250));

		enemy.bodyMove.leg.position = player.bodyMove.leg.position + new Vector3(0.5f, 0, 0);
		enemy.bodyMove.legRigid.velocity = Vector3.zero;
		Assert.True(Until(() => Distance(player, enemy) > 1, 30));
		Assert.Empty(EngineHost.exceptions);
	}

	// At level 2 a gun enemy's volley (a 4% chance a second for each weapon) sends its bullets
	// from its weapons.
	[Fact]
	public void GunEnemyFiresVolleys()
	{
		RobotMember player = Fight(waveLevel: 1);
		RobotMember enemy = Enemy(still: false);
		Assert.NotEmpty(enemy.weapons);
		Host.Frames(40);
		for (int i = 0; i < 300; i++) enemy.SendMessage("ChangeMind");
		Assert.True(Until(() => Find<BulletObj>(b => b.teamMember == enemy) != null, 30));
		Assert.Same(player.bodyMove.leg, enemy.GetComponent<RobotAI>().focusEnemy);
		Assert.Empty(EngineHost.exceptions);
	}

	// An enemy carried out of the arena dies in the dead zone; the kill counts, Combo
	// shows it, and its drop flies to the player and heals or refuels it on contact.
	[Fact]
	public void KillCountsAndItsDropFliesToThePlayer()
	{
		RobotMember player = Fight();
		RobotMember enemy = Enemy();
		enemy.bodyMove.leg.position = new Vector3(100, 0, 0);
		Host.Frames(3);
		Assert.True(enemy.boolDie);
		Assert.Equal(1, Account.Instance.enemyKilled);
		Assert.Equal("Kill 1", Text("/UICamera/Combo"));

		Collection drop = Find<Collection>(c => true);
		player.health = player.maxHealth / 2;
		player.fuel = 1;
		float away = Vector3.Distance(drop.transform.position, player.bodyMove.leg.position);
		Host.Frames(30);
		Assert.True(Vector3.Distance(drop.transform.position, player.bodyMove.leg.position) < away);
		Assert.True(Until(() => !drop, 150));
		Assert.True(drop is Collection_HP ? player.health > player.maxHealth / 2 : player.fuel > 1);
		Assert.Empty(EngineHost.exceptions);
	}

	// RandomBirth brings in a robot of the robots folder, driven by one RobotAI that takes it to
	// the player to attack, and, with a life left, another one 2 s after it dies, which the player's
	// controls leave alone; a robot that walks onto a pickup is refilled.
	[Fact]
	public void RandomBirthComesBackAndPickupsRefill()
	{
		RobotMember player = Fight();
		RobotMember random = RobotList.Instance.redTeam.First(m => m.creator is RandomBirth);
		// Its melee robot, whose AI came before its parts were counted, walks up to the player and attacks.
		foreach (RobotMember m in RobotList.Instance.redTeam) m.GetComponent<RobotAI>().enabled = m == random;
		Assert.True(Until(() => random.animSet.playingAnim != null && random.animSet.playingAnim.boolAttack, 450));
		Enemy();
		Assert.StartsWith(GameSave.robotsDir, random.GetComponent<BodyState>().filename);
		Assert.Single(random.GetComponents<RobotAI>());
		random.OnDie(true);
		Assert.True(Until(() => RobotList.Instance.redTeam.Any(m => m.creator is RandomBirth), 150));
		Host.Frames(1);
		Assert.Same(player, RobotUI.Instance.member);

		Enemy();
		player.health = 10;
		WalkTo(player, Host.Find("/Dynamic/Items/Items/HealthPickup").transform.position, 0.3f);
		Host.Frames(5);
		Assert.Equal(player.maxHealth, player.health);

		player.fuel = player.power = 1;
		WalkTo(player, Host.Find("/Dynamic/Items/Items/EnergyPickup").transform.position, 0.3f);
		Host.Frames(5);
		Assert.Equal(player.maxFuel, player.fuel);
		Assert.True(player.power > player.maxPower / 2);
		Assert.Empty(EngineHost.exceptions);
	}

	// The pause dialog's cancel resumes, retry reloads the level, and
	// help reloads it with the fight tutorial again.
	[Fact]
	public void PauseDialogCancelRetryAndHelp()
	{
		Fight();
		Host.Exec("tap /UICamera/RobotUI/ESC");
		Assert.Equal(0, Time.timeScale);
		Host.Exec("tap /UICamera/PauseDlg/Cancel");
		Assert.False(PauseDlg.Instance.enabled);
		Assert.False(Host.Find("/UICamera/PauseDlg/Cancel").activeInHierarchy);
		Assert.Equal(1, Time.timeScale);

		Host.Exec("tap /UICamera/RobotUI/ESC");
		Host.Exec("tap /UICamera/PauseDlg/Retry");
		Host.Frames(5);
		Assert.Equal("Game 1", Application.loadedLevelName);
		Assert.True(Host.Find("/UICamera/MainPanel/backBoard").activeInHierarchy);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.False(HelpManager.Instance.enabled);

		Host.Exec("tap /UICamera/RobotUI/ESC");
		Host.Exec("tap /UICamera/PauseDlg/Help");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.True(HelpManager.Instance.enabled);
		Assert.Empty(EngineHost.exceptions);
	}

	// The player's death (walked out of the arena) shows the retry dialog; double coins come back unpaid, retry reloads
	// the level, and after a second loss the lab button goes to the lab. Lost at level 2 inside 10 s, the
	// hammer tutorial due then stays away.
	[Fact]
	public void LosingShowsRetryDialog()
	{
		RobotMember player = Fight(waveLevel: 1);
		Enemy();
		for (int round = 0; round < 2; round++)
		{
			Host.Exec("keydown S");
			Assert.True(Until(() => ScoreDlg.Instance.enabled, 400));
			Host.Exec("keyup S");
			Host.Frames(60);
			Assert.False(HelpManager.Instance.enabled);
			Assert.Equal("Retry Level 2", ScoreDlg.Instance.title.text);
			Assert.True(Host.Find("/UICamera/ScoreDlg/Retry").activeInHierarchy);
			if (round == 1) break;
			Host.Exec("tap /UICamera/ScoreDlg/Double");
			Assert.False(CrossScene.Instance.DoubleCoins);
			Assert.True(Host.Find("/UICamera/ScoreDlg/Double").activeInHierarchy);
			Host.Exec("tap /UICamera/ScoreDlg/Retry");
			Host.Frames(5);
			Assert.Equal("Game 1", Application.loadedLevelName);
			Host.Exec("tap /UICamera/MainPanel/backBoard");
			Host.Frames(5);
			player = RobotUI.Instance.member;
			Enemy();
		}
		Host.Exec("tap /UICamera/ScoreDlg/Lab");
		Host.Frames(5);
		Assert.Equal("ManEditor", Application.loadedLevelName);
		Assert.Empty(EngineHost.exceptions);
	}

	// Level 3 points to the lab unless the lab's help is done; level 2 shows the change-hammer
	// help after 10 s, by its Next button, whose end asks the lab for its change-robot help; once that
	// sends the hammer robot to play, level 2 plays on.
	[Fact]
	public void TutorialsLeadToTheLab()
	{
		Fight(waveLevel: 2);
		Assert.True(HelpManager.Instance.enabled);
		Host.Exec("tap /UICamera/Next");
		Host.Frames(5);
		Assert.Equal("ManEditor", Application.loadedLevelName);

		Game.Start();
		GameSave.Instance.WriteFile("/needEditorHelp", false);
		GameSave.Instance.WriteFile("/waveLevel", 2);
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		for (int i = 0; i < 3; i++) Host.Exec("tap /UICamera/Next");
		Host.Frames(10);
		Assert.False(HelpManager.Instance.enabled);

		Fight(waveLevel: 1);
		Enemy();
		Assert.False(HelpManager.Instance.enabled);
		Assert.True(Until(() => HelpManager.Instance.enabled, 400));
		Host.Frames(1);
		Assert.True(Vector3.Distance(Host.Find("/UICamera/HelpManager/Infor(Clone)").transform.position, Host.Find("/UICamera/Next").transform.position) < 1);
		Host.Exec("tap /UICamera/Next");
		Host.Frames(5);
		Assert.Equal("ManEditor", Application.loadedLevelName);
		bool changeRobot = false;
		GameSave.Instance.ReadFile("/ChangeRobot_needHelp", ref changeRobot);
		Assert.True(changeRobot);

		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Host.Exec("tap /UI/RobotSelect/Next");
		Host.Exec("tap /UICamera/Next");
		Host.Exec("tap /UI/RobotSelect/Play");
		Host.Frames(5);
		Host.Exec("tap /UICamera/MainPanel/backBoard");
		Host.Frames(5);
		Assert.Equal(1, WaveManager.Instance.waveLevel);
		Assert.StartsWith(GameSave.robotsDir + "/hammer2", RobotUI.Instance.member.GetComponent<BodyState>().filename);
		Enemy();
		Assert.False(Until(() => HelpManager.Instance.enabled, 400));
		Assert.Empty(EngineHost.exceptions);
	}
}
