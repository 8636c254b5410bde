using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The ten weapons by the number the menu and the game use: name, price, damage, capacity (0 = a knife).</summary>
		public static readonly (string name, int price, int damage, int capacity)[] Weapons =
		{
			("Pistol", 500, 20, 12), ("Revolver", 1500, 45, 6), ("SMG", 3000, 15, 30), ("Pump Shotgun", 4000, 60, 8),
			("Assault Rifle", 6000, 25, 30), ("Rifle", 2000, 30, 20), ("Machine Gun", 9000, 22, 100),
			("Sniper Rifle", 12000, 90, 5), ("Auto Shotgun", 15000, 70, 10), ("Knife", 0, 50, 0)
		};

		public static void Menu()
		{
			var canvas = Obj("Canvas").transform;
			var start = Panel("Start", canvas);
			var top = Panel("TopPanel", canvas);
			var weapons = Panel("Weapons", canvas, false);
			var perks = Panel("Perks", canvas, false);
			var setting = Panel("Setting", canvas, false);
			var quality = Add<ToggleGroup>(Obj("Quality", setting.transform));
			var models = Obj("WeaponModels").transform;

			Add<MainMenuUI>(Obj("MainMenu"), new
			{
				menuPanels = new
				{
					Start = start, TopPanel = top, Shop = Panel("Shop", canvas, false), Weapons = weapons, Perks = perks,
					NotEnoughMoney = Panel("NotEnoughMoney", canvas, false), Setting = setting, Loading = Panel("Loading", canvas, false)
				},
				weaponsSetting = Weapons.Select(w => new MainMenuUI.WeaponsSetting
				{
					Name = w.name, price = w.price, DamageNumber = w.damage, CapacityNumber = w.capacity, weapon = Obj(w.name, models).transform
				}).ToArray(),
				sounds = new { game = Toggle("GameSound", setting.transform), music = Toggle("Music", setting.transform), volume = Add<Slider>(Obj("Volume", setting.transform)) },
				gameControl = new { VibrationToggle = Toggle("Vibration", setting.transform) },
				qualityButtons = new
				{
					toggleGroup = quality, veryLow = Toggle("VeryLow", quality.transform, quality), low = Toggle("Low", quality.transform, quality),
					medium = Toggle("Medium", quality.transform, quality), high = Toggle("High", quality.transform, quality)
				},
				playerPerks = new
				{
					vest = Toggle("Vest", perks.transform), vestEquip = Text("VestEquip", perks.transform),
					lessZombie = Toggle("LessZombie", perks.transform), lessZombieEquip = Text("LessZombieEquip", perks.transform),
					slowZombie = Toggle("SlowZombie", perks.transform), slowZombieEquip = Text("SlowZombieEquip", perks.transform),
					ammoBoost = Toggle("AmmoBoost", perks.transform), ammoBoostEquip = Text("AmmoBoostEquip", perks.transform)
				},
				SumPerkText = Text("PerksCost", perks.transform),
				myMoneyText = Text("Money", top.transform),
				AllKillsText = Text("Kills", top.transform),
				weaponNameText = Text("WeaponName", weapons.transform),
				weaponPriceText = Text("WeaponPrice", weapons.transform),
				DamageText = Text("Damage", weapons.transform),
				CapacityText = Text("Capacity", weapons.transform),
				weaponLocked = Image("Locked", weapons.transform),
				buyButton = Button("Buy", weapons.transform),
				music = Add<AudioSource>(Obj("MenuMusic"), new { clip = Clip("menu music", 60), loop = true })
			});
		}
	}
}
