/*
 * Acts as one hub that lives across scenes and exposes each game subsystem through static
 * properties. The first Game to wake becomes the instance, is kept across scene loads, sets a low
 * background loading priority and a 60 fps target, and fills the properties from components on
 * itself or its children. Any later copy destroys its own game object. The state is held on the
 * instance, and its setter posts GameStateChanged only when the value really changes. Start then
 * posts ApplicationReady.
 */
using UnityEngine;
using Prime31.MessageKit;

namespace CalviLin
{
	public class Game : MonoBehaviour
	{
		public static GameController Controller { get; private set; }
		public static InputManager Input { get; private set; }
		public static LevelManager Level { get; private set; }
		public static Settings Settings { get; private set; }
		public static Round Round { get; private set; }
		public static Factory Factory { get; private set; }
		/// <summary>
		/// Camera, Player and GUI are plain fields that InitProperties does not fill; other code
		/// assigns them and they can be null, which GameController checks for GUI and Player.
		/// </summary>
		public static GameCamera Camera;
		public static Player Player;
		public static GameUI GUI;
		public static ReportingManager Reporting { get; private set; }
		public static EffectsManager Effects { get; private set; }
		public static AudioController Audio { get; private set; }
		public static ProfileManager Profile { get; private set; }
		public static EconomyManager Economy { get; private set; }
		public static NavigationManager Navigation { get; private set; }
		public static ColorsManager Colors { get; private set; }
		public static SocialController Social { get; private set; }
		public static ShopManager Shop { get; private set; }
		public static LeaderboardsController Leaderboards { get; private set; }
		public static AchievementsController Achievements { get; private set; }
		public static AdsManager Ads { get; private set; }
		public static IdleManager Idle { get; private set; }
		
		/// <summary>
		/// This is true once the first Game has run Awake. State reads the instance directly and
		/// throws before then.
		/// </summary>
		public static bool Initialized
		{
			get
			{
				return instance != null;
			}
		}

		public static GameState State
		{
			get
			{
				return instance.state;
			}
			set
			{
				// Setting the current state again does nothing, so observers never get a change
				// message for an unchanged value.
				if (instance.state == value) {
					return;
				}

				instance.state = value;

				MessageKit<GameState>.post(MessageType.GameStateChanged, instance.state);
			}
		}

		private static Game instance;
		private GameState state;

		void Awake()
		{
			// Keeps one Game for the app: the first stays and survives scene loads, and a copy
			// brought in by a later scene is destroyed before it can overwrite the statics.
			if (instance == null) {
				instance = this;

				DontDestroyOnLoad(gameObject);

				Application.backgroundLoadingPriority = ThreadPriority.Low;

				Application.targetFrameRate = 60;

				// Every subsystem component must be on this object or under it. If one is missing,
				// its property stays null.
				InitProperties();
			}
			else if (instance != this) {
				Destroy(gameObject);
			}
		}

		void Start()
		{
			MessageKit.post(MessageType.ApplicationReady);
		}

		private void InitProperties()
		{
			// The first state is set on the field and skips the setter, so no GameStateChanged
			// message is posted for it.
			state = GameState.Stopped;
			Controller = GetComponentInChildren<GameController>();
			Input = GetComponentInChildren<InputManager>();
			Level = GetComponentInChildren<LevelManager>();
			Settings = GetComponentInChildren<Settings>();
			Round = GetComponentInChildren<Round>();
			Factory = GetComponentInChildren<Factory>();
			Reporting = GetComponentInChildren<ReportingManager>();
			Effects = GetComponentInChildren<EffectsManager>();
			Audio = GetComponentInChildren<AudioController>();
			Profile = GetComponentInChildren<ProfileManager>();
			Economy = GetComponentInChildren<EconomyManager>();
			Navigation = GetComponentInChildren<NavigationManager>();
			Colors = GetComponentInChildren<ColorsManager>();
			Social = GetComponentInChildren<SocialController>();
			Shop = GetComponentInChildren<ShopManager>();
			Leaderboards = GetComponentInChildren<LeaderboardsController>();
			Achievements = GetComponentInChildren<AchievementsController>();
			Ads = GetComponentInChildren<AdsManager>();
			Idle = GetComponentInChildren<IdleManager>();
		}

		/// <summary>
		/// Throws MissingReferenceException for the first subsystem, in the order listed here, that
		/// InitProperties left null.
		/// </summary>
		private void CheckProperties()
		{
            
			CheckProperty(Controller, typeof(GameController));
			CheckProperty(Input, typeof(InputManager));
			CheckProperty(Level, typeof(LevelManager));
			CheckProperty(Settings, typeof(Settings));
			CheckProperty(Round, typeof(Round));
			CheckProperty(Factory, typeof(Factory));
			CheckProperty(Reporting, typeof(ReportingManager));
			CheckProperty(Effects, typeof(EffectsManager));
			CheckProperty(Audio, typeof(AudioController));
			CheckProperty(Profile, typeof(ProfileManager));
			CheckProperty(Economy, typeof(EconomyManager));
			CheckProperty(Navigation, typeof(NavigationManager));
			CheckProperty(Colors, typeof(ColorsManager));
			CheckProperty(Social, typeof(SocialController));
			CheckProperty(Shop, typeof(ShopManager));
			CheckProperty(Leaderboards, typeof(LeaderboardsController));
			CheckProperty(Achievements, typeof(AchievementsController));
			CheckProperty(Ads, typeof(AdsManager));
			CheckProperty(Idle, typeof(IdleManager));

		}

		private void CheckProperty(object property, System.Type type)
		{
			if (property == null) {
				throw new MissingReferenceException("No " + type.Name + " in Game");
			}
		}
	}
}
