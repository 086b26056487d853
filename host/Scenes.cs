/*
 * Builds each scene's objects from code. Register gives Engine one builder per scene name, and
 * Engine runs that builder when the scene loads. BuildMain first sets the shared static fields
 * prefabs and atlas, then calls BuildBoard and BuildUI, and both of those read the fields. BuildUI
 * runs after BuildBoard and reads Board3D.Instance. Within each builder, references a script needs
 * set to a particular value are filled first, because Wire only fills empty ones. Place then moves
 * the widgets whose names match no group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Builds the game's scenes in code, as the editor's scenes hold them: the splash scene and the
/// main scene that it loads by name. References are filled generically (each new object named
/// after its field, placed under the panel or group whose name it starts with); what the scripts
/// need beyond that is added by hand below.
/// </summary>
public static class Scenes
{
	public const string Splash = "splash";
	/// <summary>
	/// Main is also the resource that the Photon demo's LoadMenu object loads.
	/// </summary>
	public const string Main = "cara_a_cara";
	public const string PhotonDemo = "photon_demo";
	public const string FlexGui = "flexgui";
	public const string Inventory = "inventory";
	/// <summary>
	/// Used both as a layer index and as a bit in InputHandler's mask: 1 &lt;&lt; 8 is 256.
	/// </summary>
	public const int CardsLayer = 8;

	/// <summary>The account service's address; the start program sets it.</summary>
	public static string ServiceUrl = "http://127.0.0.1:8087/api/";

	/// <summary>
	/// A new inactive holder is made on each BuildMain. Templates under it stay inactive in the
	/// hierarchy, so Driver.Find returns them only when no active object has the same name.
	/// </summary>
	static GameObject prefabs;
	/// <summary>
	/// Made in BuildMain and shared by the board and the HUD.
	/// </summary>
	static UIAtlas atlas;

	/// <summary>
	/// Program calls this before loading the splash scene, so every scene name must be registered
	/// by then.
	/// </summary>
	public static void Register()
	{
		Engine.RegisterScene(Splash, BuildSplash);
		Engine.RegisterScene(Main, BuildMain);
		Engine.RegisterScene(PhotonDemo, BuildPhotonDemo);
		Engine.RegisterScene(FlexGui, BuildFlexGui);
		Engine.RegisterScene(Inventory, BuildInventory);
	}

	/// <summary>FlexGUI: a controller with the screen "Exemplo" that Example fills, and a second screen.</summary>
	static void BuildFlexGui()
	{
		var controller = Add<GUIController>("GUIController");
		// The style name "Texto" is the one the template label asks for through StylesName.
		var skin = new GUISkin { customStyles = new[] { new GUIStyle { name = "Texto" } } };
		GUIScreen example = Element<GUIScreen>("Exemplo", controller.transform, new Rect(0, 0, 100, 100));
		example.Skin = skin;
		example.Active = true;
		GUIScreen menu = Element<GUIScreen>("Menu", controller.transform, new Rect(0, 0, 100, 100));
		// GUIScreen.OnGUI draws nothing while inactive, so only "Exemplo" is drawn at start.
		menu.Active = false;
		Element<GUIButton>("Voltar", menu.transform, new Rect(50, 90, 20, 8)).Text = "Voltar";
		Element<GUIButton>("NewButton1", example.transform, new Rect(5, 5, 20, 8)).Text = "Botão 1";
		GUIButton second = Element<GUIButton>("NewButton2", example.transform, new Rect(5, 15, 20, 8));
		second.Text = "Botão 2";
		second.KeepAspectRatio = true;
		// With KeepAspectRatio on, the button keeps a 4:1 width-to-height ratio.
		second.Aspect = new Vector2(4, 1);
		FlexGUI scroll = Element<FlexGUI>("NewScrollView", example.transform, new Rect(50, 50, 40, 60));
		scroll.Center = GUICenter.MiddleCenter;

		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		// The template label sits under an inactive holder; Example receives it through NewLabel.
		GUIButton label = Element<GUIButton>("NewLabel", holder.transform, new Rect(0, 0, 100, 10));
		label.Text = "Novo";
		label.StylesName = "Texto";
		label.Font.FitElementHeight = true;
		Add<Example>("Example").NewLabel = label.transform;
	}

	static T Element<T>(string name, Transform parent, Rect size) where T : FlexGUI
	{
		// Name is set to the object's name, so FlexGUI names and hierarchy names match. Every
		// element starts active, and callers switch off the ones that should start hidden.
		T element = Child(name, parent).AddComponent<T>();
		element.Name = name;
		element.Size = size;
		element.Active = true;
		return element;
	}

	/// <summary>NGUI's inventory example: a database, equipment filled at start, a random item on a click, two slots.</summary>
	static void BuildInventory()
	{
		var database = Add<InvDatabase>("Database");
		string[] names = { "Espada", "Escudo", "Armadura", "Botas", "Anel" };
		InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body, InvBaseItem.Slot.Boots, InvBaseItem.Slot.Trinket };
		for (int i = 0; i < names.Length; i++)
			database.items.Add(new InvBaseItem { id16 = i, name = names[i], slot = slots[i], iconName = "icon_" + names[i].ToLower(), minItemLevel = 1, maxItemLevel = 10 });

		GameObject player = new GameObject("Player");
		// Ids 0 and 2 are the Weapon and Body items, the two slots shown below. No item in this
		// database has id16 99.
		player.AddComponent<EquipItems>().itemIDs = new[] { 0, 2, 99 };
		var equipment = player.AddComponent<InvEquipment>();
		Add<EquipRandomItem>("RandomItem").equipment = equipment;

		var panel = Add<UIPanel>("InventoryPanel");
		foreach (InvBaseItem.Slot slot in new[] { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Body })
		{
			// Slot objects are named from the enum, as "WeaponSlot" and "BodySlot".
			var view = Child(slot + "Slot", panel.transform).AddComponent<UIEquipmentSlot>();
			view.equipment = equipment;
			view.slot = slot;
			view.icon = Child("Icon", view.transform).AddComponent<UISprite>();
			view.label = Child("Label", view.transform).AddComponent<UILabel>();
		}
	}

	/// <summary>Photon's demo scripts: connect and join, server time, views made and destroyed by hand.</summary>
	static void BuildPhotonDemo()
	{
		var camera = Add<Camera>("Main Camera");
		// The tag makes this camera Camera.main, which Driver.Click uses to project a collider's
		// position to the screen.
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);
		Add<TestBase>("TestBase").AutoConnect = true;
		Add<ServerTime>("ServerTime");
		Add<PointedAtGameObjectInfo>("Pointer").gameObject.AddComponent<InputToEvent>();
		// A wide flat collider for pointer rays to hit.
		Add<BoxCollider>("Floor").size = new Vector3(20f, 1f, 1f);

		var holder = new GameObject("Prefabs");
		holder.SetActive(false);
		GameObject cube = Child("Cube", holder.transform);
		cube.AddComponent<PhotonView>();
		cube.AddComponent<OnClickDestroy>();
		cube.AddComponent<BoxCollider>();
		var allocator = Add<PhotonView>("Allocator").gameObject.AddComponent<ManualPhotonViewAllocator>();
		// The allocator's own view takes id 2. The cube template is kept inactive under its
		// holder.
		allocator.GetComponent<PhotonView>().viewID = 2;
		allocator.Prefab = cube;

		var menu = Add<OnClickLoadSomething>("LoadMenu");
		menu.ResourceToLoad = Main;
		// ResourceTypeToLoad is set to Web here. LoadMenu does not set it, and it loads the main
		// scene by name.
		var site = Add<OnClickLoadSomething>("OpenSite");
		site.ResourceTypeToLoad = OnClickLoadSomething.ResourceTypeOption.Web;
		site.ResourceToLoad = "http://127.0.0.1/";
	}

	static void BuildSplash()
	{
		// Wire creates every reference of Splash that is still empty.
		Wire(Add<Splash>("Splash"));
	}

	static void BuildMain()
	{
		prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		// Both lists feed the atlas, the board, the carousel, the zoom view and the question
		// menus.
		List<Card> cards = XMLDataBase.createCardList();
		List<QuestionPhysicalFeature> questions = XMLDataBase.createQuestionList();

		var camera = Add<Camera>("Main Camera");
		camera.tag = "MainCamera";
		camera.transform.position = new Vector3(0f, 0f, -10f);

		atlas = Add<UIAtlas>("CardsAtlas");
		atlas.spriteMaterial = new Material { mainTexture = new Texture2D(16, 16) };
		// Every card sprite shares the rect (0,0,4,4) and every question sprite shares (4,0,4,4)
		// on a 16×16 texture. Only the names differ, as "card_" plus the card's Id.
		foreach (Card card in cards) atlas.spriteList.Add(new UIAtlas.Sprite { name = "card_" + card.Id, outer = new Rect(0, 0, 4, 4) });
		foreach (Question question in questions) atlas.spriteList.Add(new UIAtlas.Sprite { name = "question_" + question.QuestionId, outer = new Rect(4, 0, 4, 4) });

		Add<GameMechanics>("GameMechanics");
		Add<PowerUpsController>("PowerUpsController");
		Add<WebService>("WebService");
		var service = Add<EvleVioService>("EvleVioService");
		// Program sets ServiceUrl before any scene builds, so this reads its final value. The five
		// numbered placeholders, {0} to {4}, are appended as query parameters.
		service.BaseURL = ServiceUrl + "?pid={0}&pver={1}&gid={2}&imei={3}&request={4}";
		// Wire runs after BaseURL is set but touches only component and GameObject fields, so the
		// string is kept.
		Wire(service);
		Add<Client>("Client");
		var events = Add<NetworkEvents>("NetworkEvents");
		var view = events.gameObject.AddComponent<PhotonView>();
		// The NetworkEvents view takes id 1.
		view.viewID = 1;
		Add<FullBackgroundPlane>("Background").transform.localScale = new Vector3(1f, 10f, 1f);
		Add<TestAi>("TestAi");
		Add<Teste>("Teste");

		var audio = Add<AudioController>("AudioController");
		// Two channels, each a child with its own AudioSource.
		audio.Channels = new[] { Child("Channel0", audio.transform), Child("Channel1", audio.transform) };
		foreach (GameObject channel in audio.Channels) channel.AddComponent<AudioSource>();
		foreach (string clip in new[] { "Menu", "InGame" })
			audio.soundsEffects.Add(new AudioReference { Name = clip, Clip = new AudioClip { name = clip } });

		var input = Add<InputHandler>("InputHandler");
		// This is the layer bit that the card back and the click blocker are put on.
		input.cardsLayer = 1 << CardsLayer;

		var blocker = Add<ClickBlocker>("ClickBlocker");
		// Wire creates planeBlocker, so the lines after it can set its layer, place it and add its
		// collider.
		Wire(blocker);
		blocker.planeBlocker.layer = CardsLayer;
		// The blocker sits at z -1, between the camera at -10 and the cards at 0. Its 100×100
		// collider covers the board and is on the cards' layer.
		blocker.planeBlocker.transform.position = new Vector3(0f, 0f, -1f);
		blocker.planeBlocker.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
		blocker.planeBlocker.SetActive(false);

		// Both builds read the atlas and prefabs set above. BuildUI also reads the board that
		// BuildBoard adds.
		BuildBoard(cards);
		BuildUI(questions, cards);
	}

	static void BuildBoard(List<Card> cards)
	{
		var board = Add<Board3D>("Board3D");
		board.CardAtlas = atlas;

		Transform back = Child("CardBack", prefabs.transform).transform;
		// The template's layer matches InputHandler's mask, so rays in that mask can hit its
		// collider.
		back.gameObject.layer = CardsLayer;
		var animation = back.gameObject.AddComponent<Animation>();
		animation.clips.Add(new AnimationClip { name = "FlipUp" });
		animation.clips.Add(new AnimationClip { name = "FlipDown" });
		// The renderer gets three materials, and the animation gets the clips FlipUp and FlipDown.
		back.gameObject.AddComponent<Renderer>().materials = new[] { new Material(), new Material(), new Material() };
		back.gameObject.AddComponent<BoxCollider>().size = new Vector3(1f, 1.4f, 0.1f);
		board.CardPrefab = back;

		GameObject components = Child("Components", board.transform);
		board.board = components.transform;
		board.Cards = cards.Select((card, i) =>
		{
			GameObject go = Child(CardName(card), components.transform);
			// Cards fill a grid six wide, 2 units apart, from (-5, 3). For example, index 7 is
			// column 1, row 1, which gives (-3, 1, 0).
			go.transform.position = new Vector3(-5f + (i % 6) * 2f, 3f - (i / 6) * 2f, 0f);
			return go.AddComponent<Card3D>();
		}).ToArray();
		// The card objects start inactive.
		components.SetActive(false);
	}

	/// <summary>
	/// Ids are zero-padded to two digits, so 3 becomes "Card03". The zoom entries reuse this name,
	/// so Driver needs a path such as "Board3D/Components/Card03" to pick the board's card.
	/// </summary>
	public static string CardName(Card card) { return "Card" + card.Id.ToString("00"); }

	static void BuildUI(List<QuestionPhysicalFeature> questions, List<Card> cards)
	{
		var ui = Add<UIController>("UIController");
		var hud = Add<HUDController>("HUDController");
		hud.cardsAtlas = atlas;

		// Prefabs of the lobby's rows.
		var player = Child("LobbyPlayer", prefabs.transform).AddComponent<LobbyPlayerController>();
		Wire(player);
		// The kick button sends KickLobbyPlayer to its own row. Clicking a room row sends
		// SelectGameRoom to the row itself.
		Message(player.KickButton.gameObject, player.gameObject, "KickLobbyPlayer");
		ui.LobbyPlayerPrefab = player.transform;
		var room = Child("LobbyGameRoom", prefabs.transform).AddComponent<LobbyGameRoomController>();
		Wire(room);
		Message(room.gameObject, room.gameObject, "SelectGameRoom");
		ui.LobbyGameRoomPrefab = room.transform;

		// Both mute checkboxes start checked, because their names start with "Sound". Both call
		// ToggleSound on UIController.
		ui.SoundMuteCheck = new[] { Checkbox("SoundMuteCheck", ui.transform, ui.gameObject, "ToggleSound"), Checkbox("SoundMuteCheckInGame", ui.transform, ui.gameObject, "ToggleSound") };

		// This name does not start with "Sound", so the box starts unchecked. Because it is filled
		// before Wire(hud), Wire leaves it as is.
		hud.powerUpsCheckbox = Checkbox("powerUpsCheckbox", hud.transform, hud.gameObject, "toglePowerUps");

		// Wire runs after the prefabs and checkboxes are set, and it fills only what is still
		// empty.
		Wire(ui);
		Wire(hud);

		// Widgets whose names don't start with the panel or group that shows them.
		Place(ui.EditAccountPanel, ui.UserEditPanelNameInput, ui.UserEditPanelNicknameInput, ui.UserEditPanelEmailInput, ui.UserEditPanelPasswordInput,
			ui.UserEditPanelConfirmPasswordInput, ui.UserEditPanelNewsletterCheck);
		// Place only reparents each widget's transform and does not reset its position.
		Place(ui.RegisterPanelCadastroGroup.transform, ui.RegisterPanelNameInput, ui.RegisterPanelNicknameInput, ui.RegisterPanelEmailInput,
			ui.RegisterPanelPasswordInput, ui.RegisterPanelConfirmPasswordInput, ui.RegisterPanelNewsletterCheck);
		Place(ui.MainScreenTorrabexsGroup.transform, ui.MainScreenTorrabexsLabel);
		Place(ui.LobbyGameRoom.transform, ui.LobbyPlayerParent);
		Place(ui.LobbyFindGame.transform, ui.LobbyGameRoomGameNotFoundLabel);
		Place(hud.hud, hud.continueButton, hud.chooseCardButton, hud.guessButtonNormal, hud.guessButtonAdvanced1, hud.guessButtonAdvanced2, hud.giveTip,
			hud.time, hud.powerUpsCheckbox, hud.genderPanel, hud.skinPanel, hud.eyePanel, hud.hairPanel, hud.othePanel);
		Place(hud.powerUpsPanel, hud.Stars, hud.flipCardButton, hud.bestQuestionButton, hud.extraQUestionButton);
		Place(hud.answerQuestionPanel, hud.yesAnswer, hud.noAnswer, hud.opponentExtraQuestionLabel);
		Place(hud.askQuestionPanel, hud.playerExtraQuestionLabel);
		Place(hud.askQuestioNamePanel, hud.makeQuestionNameHolder);
		Place(hud.askQuestioNameAdvanced1Panel, hud.askQuestionAdvanced1Holder);
		Place(hud.askQuestioNameAdvanced2Panel, hud.askQuestionAdvanced2Holder);
		Place(hud.opponentCorrrectGuess, hud.opponentCorrectGuessHolder, hud.opponentCorrectGuessAdvanced1Holder, hud.opponentCorrectGuessAdvanced2Holder);

		// The player's face cards, shown by both the board and the HUD, and the score bullets, unlit.
		var faces = new List<CardFacePlayer>();
		for (int i = 0; i < 2; i++)
		{
			// Two face cards, CardFacePlayer1 and CardFacePlayer2, under the HUD.
			var face = Child("CardFacePlayer" + (i + 1), hud.hud.transform).AddComponent<CardFacePlayer>();
			Wire(face);
			faces.Add(face);
		}
		hud.playerCards = faces;
		// The board gets an array copy of the same two components the HUD holds in its list.
		Board3D.Instance.CardFaces = faces.ToArray();
		hud.scoreBullets = Enumerable.Range(1, 3).Select(i => Child("ScoreBullet" + i, hud.hud.transform).AddComponent<UISprite>()).ToList();
		// The three score bullets, ScoreBullet1 to ScoreBullet3, start hidden.
		foreach (UISprite bullet in hud.scoreBullets) bullet.gameObject.SetActive(false);

		foreach (UIImageButton button in new[] { ui.MainScreenAccountButton, ui.MainScreenPurchaseButton, ui.MainScreenLoginButton, ui.LobbyGameRoomStartButton,
			hud.continueButton, hud.chooseCardButton, hud.guessButtonNormal, hud.guessButtonAdvanced1, hud.guessButtonAdvanced2, hud.giveTip })
			button.gameObject.SetActive(false);
		ui.LobbyGameRoomMinPlayerDesc.gameObject.SetActive(false);
		// The room list moves under the find-game group, so it is hidden and shown along with that
		// group.
		ui.LobbyGameRoomParent.transform.parent = ui.LobbyFindGame.transform;

		foreach (BillingItem item in Enum.GetValues(typeof(BillingItem)))
		{
			// One box for each BillingItem value, seven in all, named like "GameBoxCILADA". Each
			// box's Name widget shows the value's name.
			var box = Child("GameBox" + item, ui.MainScreenShopGroup.transform).AddComponent<GameBox>();
			box.GameBillingItem = item;
			Wire(box);
			box.Name.text = item.ToString();
		}

		var instructions = ui.InstructionsPanel.gameObject.AddComponent<Instructions>();
		Wire(instructions);
		// Pages Page1 to Page3 are children of the instructions panel.
		instructions.labelPages = Enumerable.Range(1, 3).Select(i => Child("Page" + i, instructions.transform).AddComponent<UILabel>()).ToList();

		// The card draw's carousel turns one item a card.
		var selection = Child("CardSelection", hud.cardSelect.transform).AddComponent<CardSelection>();
		selection.Camera = Camera.main;
		selection.Radius = 3f;
		selection.Speed = 5f;
		// One carousel item per card, named "Item" plus the card's Id.
		selection.Itens = cards.Select(card => Child("Item" + card.Id, selection.transform)).ToArray();

		// The zoom view holds one entry a card, named like the board's card.
		foreach (Card card in cards)
		{
			var zoom = Child(CardName(card), hud.zoomPanel.transform).AddComponent<ZoomCard>();
			// Each zoom entry gets a Background sprite child.
			zoom.Background = Child("Background", zoom.transform).AddComponent<UISprite>();
		}

		// The five question menus: each category button sits in its panel, one button a question.
		var menus = new[] {
			new { Panel = hud.genderPanel, Button = hud.genderButton, Open = "openGenderMenu", List = hud.genderQuestions = new List<UIButtonMessage>(), Prefix = new[] { "GENDER_" } },
			new { Panel = hud.skinPanel, Button = hud.skinColorButton, Open = "openSkinColorMenu", List = hud.skinColorQuestions = new List<UIButtonMessage>(), Prefix = new[] { "SKIN_" } },
			new { Panel = hud.eyePanel, Button = hud.eyeColorButton, Open = "openEyeColorMenu", List = hud.eyeCollorQuestions = new List<UIButtonMessage>(), Prefix = new[] { "EYE_" } },
			new { Panel = hud.hairPanel, Button = hud.hairColorButton, Open = "openHairColorMenu", List = hud.hairCollorQuestions = new List<UIButtonMessage>(), Prefix = new[] { "HAIR_", "BALD" } },
			new { Panel = hud.othePanel, Button = hud.otherPanelButton, Open = "openOtherMenu", List = hud.otherQuestions = new List<UIButtonMessage>(), Prefix = new string[0] } };
		// Each menu's List is the same list that was assigned to its HUD field in the initializer,
		// so adding to it fills the HUD. The first menu whose prefix starts the feature's name
		// wins. For example, "HAIR_RED" and "BALD" go to the hair menu. A name no prefix matches,
		// such as "GLASSES", falls back to menus[4], whose empty prefix array never matches.
		foreach (QuestionPhysicalFeature question in questions)
		{
			string feature = question.PhysicalFeature.ToString();
			var menu = menus.FirstOrDefault(m => m.Prefix.Any(p => feature.StartsWith(p))) ?? menus[4];
			GameObject go = Child("Question" + question.QuestionId, menu.Panel.transform);
			go.AddComponent<UIQuestionButton>().questionID = question.QuestionId;
			menu.List.Add(Message(go, hud.gameObject, "confirmQuestionPhisycalFeature"));
			// Each question button starts hidden. It sends confirmQuestionPhisycalFeature to the
			// HUD and carries its question id.
			go.SetActive(false);
		}
		foreach (var menu in menus)
		{
			// The category buttons move into their own panels and are set to call their open
			// function on the HUD.
			menu.Button.transform.parent = menu.Panel.transform;
			menu.Button.target = hud.gameObject;
			menu.Button.functionName = menu.Open;
		}
	}

	static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	static GameObject Child(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.parent = parent;
		// The child starts at its parent's origin. Callers that set a position afterwards override
		// this.
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	static void Place(Component parent, params Component[] widgets)
	{
		// The widget is only reparented, so its position is not reset as Child resets it.
		foreach (Component widget in widgets) widget.transform.parent = parent.transform;
	}

	static UIButtonMessage Message(GameObject go, GameObject target, string function)
	{
		var message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		return message;
	}

	static UICheckbox Checkbox(string name, Transform parent, GameObject receiver, string function)
	{
		var check = Child(name, parent).AddComponent<UICheckbox>();
		// Only names that start with "Sound" start checked.
		check.isChecked = name.StartsWith("Sound");
		check.eventReceiver = receiver;
		check.functionName = function;
		return check;
	}

	/// <summary>
	/// Gives every empty public reference of a game script a new object named after the field:
	/// panels and groups first, hidden, then the rest under the panel or group whose name is the
	/// longest start of theirs. A panel gets a TweenController with a tween and a label.
	/// </summary>
	static void Wire(Component owner)
	{
		// Fields qualify when they are public, instance, declared in the game's assembly, typed as
		// a Component or a GameObject, and currently empty by Unity's null test. Groups are sorted
		// first, so every group exists before the other fields look for a parent.
		FieldInfo[] fields = owner.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)
			.Where(f => f.DeclaringType.Assembly == typeof(UIController).Assembly
				&& (typeof(Component).IsAssignableFrom(f.FieldType) || f.FieldType == typeof(GameObject))
				&& !(f.GetValue(owner) as UnityEngine.Object))
			.OrderBy(f => IsGroup(f) ? 0 : 1).ToArray();
		var groups = new List<KeyValuePair<string, Transform>>();
		foreach (FieldInfo field in fields)
		{
			Transform parent = owner.transform;
			// Only group keys longer than 3 characters can claim a field, and the longest key
			// wins, ignoring case. With groups "Lobby" and "LobbyGameRoom",
			// "LobbyGameRoomStartButton" goes under LobbyGameRoom. A panel field never goes under
			// another panel.
			int best = 3;
			foreach (var group in groups)
				if (group.Key.Length > best && field.Name.StartsWith(group.Key, StringComparison.OrdinalIgnoreCase) && (!IsPanel(field) || group.Value.GetComponent<UIPanel>() == null))
				{
					best = group.Key.Length;
					parent = group.Value;
				}
			GameObject go = Child(field.Name, parent);
			// A GameObject field gets the object itself and a Transform field gets its existing
			// transform. Any other type gets a new component of the field's type.
			object value = field.FieldType == typeof(GameObject) ? go : field.FieldType == typeof(Transform) ? go.transform : (object)go.AddComponent(field.FieldType);
			field.SetValue(owner, value);
			if (IsPanel(field))
			{
				go.AddComponent<TweenController>();
				go.AddComponent<UITweener>();
				Child("Label", go.transform).AddComponent<UILabel>();
			}
			if (value is UITweenPanel) go.AddComponent<UITweener>();
			if (IsGroup(field))
			{
				// A trailing "Panel" is cut from the key, so "EditAccountPanel" groups fields
				// starting with "EditAccount". Every group starts hidden.
				groups.Add(new KeyValuePair<string, Transform>(field.Name.EndsWith("Panel") ? field.Name.Substring(0, field.Name.Length - 5) : field.Name, go.transform));
				go.SetActive(false);
			}
		}
	}

	static bool IsPanel(FieldInfo f) { return f.FieldType == typeof(UIPanel); }
	/// <summary>
	/// A group is a panel or a plain GameObject field.
	/// </summary>
	static bool IsGroup(FieldInfo f) { return IsPanel(f) || f.FieldType == typeof(GameObject); }
}
