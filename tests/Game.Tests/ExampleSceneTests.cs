/*
 * Drives two example scenes through Play and checks what they draw and hold. The first is a
 * flexible GUI screen whose labels are added and removed by keys and whose rectangles scale with
 * the screen size. The second is an inventory whose equipment is filled at start and changed by a
 * click. Each test starts a fresh Play, reads the drawn controls or scene objects, runs scripted
 * commands, and asserts again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlexGuiTests
{
	/// <summary>
	/// Filters the controls GUI recorded as drawn by exact text, so an empty result means no
	/// control with that text was recorded.
	/// </summary>
	static DrawnControl[] Drawn(string text) { return GUI.Drawn.Where(d => d.Text == text).ToArray(); }

	[Fact]
	public void ExampleAddsAndRemovesLabelsAndScreensSwitchAndResize()
	{
		var play = new Play(Scenes.FlexGui, seed: 1);
		// Sizes are screen fractions. At 1024 x 768, 5% gives x 51.2 and y 38.4, 20% of the width
		// gives 204.8, and 8% of the height gives 61.44, rounded in ToString.
		Assert.Equal("(x:51, y:38, w:205, h:61)", Drawn("Botão 1").Single().Rect.ToString());
		Assert.Empty(Drawn("Voltar"));
		FlexGUI scroll = GUIController.Instance.FindScreen("Exemplo").FindElement("NewScrollView");

		play.Run("key B", "wait 0.1", "key A", "wait 0.1", "key A", "wait 0.1", "key A", "wait 0.1");
		Assert.DoesNotContain("Exception", play.Output.ToString());
		Assert.Equal(3, scroll.transform.childCount);
		Assert.Equal(3, Drawn("Novo").Length);
		// A label sits in the scroll view, which is centred on the screen: 1024 x 768 gives (307.2, 153.6).
		Assert.Equal("(x:307, y:154, w:410, h:14)", Drawn("Novo")[0].Rect.ToString());
		play.Run("key B", "wait 0.1");
		Assert.Equal(2, scroll.transform.childCount);
		Assert.Equal(2, scroll.GetElements().Count);
		Assert.Equal(2, Drawn("Novo").Length);

		// At 800 x 600 the same fractions give 40, 30, 160 and 48. The label height of 1.8% goes
		// from 13.824, shown as 14, to 10.8.
		play.Run("screen 800 600", "wait 0.1");
		Assert.Equal(new Rect(40, 30, 160, 48), Drawn("Botão 1").Single().Rect);
		Assert.Equal(40f, Drawn("Botão 2").Single().Rect.height);
		Assert.Equal(10.8f, Drawn("Novo")[0].Rect.height, 3);

		// Rendering Exemplo and then Menu leaves Menu shown: Voltar appears and Botão 1 goes,
		// while both screens stay registered.
		GUIController.Instance.RenderScreen("Exemplo");
		GUIController.Instance.RenderScreen("Menu");
		play.Run("wait 0.1");
		Assert.Single(Drawn("Voltar"));
		Assert.Empty(Drawn("Botão 1"));
		Assert.Equal(2, GUIController.Instance.GetScreens().Length);
		Assert.Null(GUIController.Instance.FindScreen("Nenhuma"));
	}
}

public class InventoryTests
{
	/// <summary>
	/// Looks the equipment up in the scene on every read, so it reflects the scene Play just
	/// loaded.
	/// </summary>
	static InvEquipment Equipment { get { return (InvEquipment)Object.FindObjectOfType(typeof(InvEquipment)); } }

	[Fact]
	public void ItemsAreEquippedAtStartAndOnAClick()
	{
		var play = new Play(Scenes.Inventory);
		Assert.Equal("Espada", Equipment.GetItem(InvBaseItem.Slot.Weapon).baseItem.name);
		Assert.Equal("Armadura", Equipment.GetItem(InvBaseItem.Slot.Body).baseItem.name);
		Assert.Contains("Can't resolve the item ID of 99", play.Output.ToString());
		Assert.Null(Object.FindObjectOfType(typeof(EquipItems)));
		Assert.EndsWith(" Espada", Driver.Find("WeaponSlot/Label").GetComponent<UILabel>().text);
		Assert.Equal("icon_espada", Driver.Find("WeaponSlot/Icon").GetComponent<UISprite>().spriteName);

		InvGameItem[] before = Equipment.equippedItems.ToArray();
		play.Run("click RandomItem");
		// Lists the slot indexes whose item reference changed. The click must replace exactly one,
		// and that index, cast to Slot, must equal the new item's own slot.
		int[] changed = Enumerable.Range(0, before.Length).Where(i => before[i] != Equipment.equippedItems[i]).ToArray();
		Assert.Single(changed);
		Assert.Equal((InvBaseItem.Slot)changed[0], Equipment.equippedItems[changed[0]].baseItem.slot);
	}
}
