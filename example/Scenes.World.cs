// The host's scene table, part: the world map. See Scenes.cs.
using System;
using System.Collections.Generic;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    // A button with an Image (the world map's buttons and tabs are drawn ones).
    static Button ImageButton(string name, GameObject parent, string key)
    {
        // The Image goes on the button's own object, and the world map reads it from there, both
        // as worldButtons and in Location.
        var b = Button(name, parent, key);
        b.gameObject.AddComponent<Image>();
        return b;
    }

    // A location on the map: its button's Image, an icon and its name.
    static LocationsClass Location(GameObject map, Locations location, bool endless, int pricePercents)
    {
        // An endless entry gets a suffix on its name, so Locations.crypt with endless becomes
        // "Location_cryptEndless". Both entries of a location share the key
        // "locations_<location>".
        var l = ImageButton("Location_" + location + (endless ? "Endless" : ""), map, "locations_" + location).gameObject.AddComponent<LocationsClass>();
        (l.location, l.Endless, l.pricePercents) = (location, endless, pricePercents);
        // The icon is a separate child Image, apart from the button's own Image.
        l.iconImage = Add<Image>("Icon", l.gameObject);
        return l;
    }

    static void World()
    {
        var canvas = Canvas();
        Add<QuestManager>("QuestManager");
        Add<QuestList>("QuestList");
        var map = Obj("Map", canvas);
        var wm = Add<WorldManager>("WorldManager", canvas);
        // Every entry the code opens, in the order a hero gets on (the ghost, the paladin, the slime, the ruins' end).
        wm.locationsList = new[] { Location(map, Locations.catacombs, false, 10), Location(map, Locations.crypt, true, 0), Location(map, Locations.prison, false, 20),
            Location(map, Locations.catacombs, true, 0), Location(map, Locations.tomb, false, 30), Location(map, Locations.prison, true, 0), Location(map, Locations.tomb, true, 0),
            Location(map, Locations.waterDung, true, 0), Location(map, Locations.ruins, false, 40), Location(map, Locations.ruins, true, 0) };
        // worldButtons runs parallel to locationsList, so the same index refers to the same
        // location in both.
        wm.worldButtons = Array.ConvertAll(wm.locationsList, l => l.GetComponent<Image>());
        // The loop index is stored in each persistent call, so ButtonLocation receives the
        // location's position in locationsList.
        for (int i = 0; i < wm.locationsList.Length; i++) wm.locationsList[i].GetComponent<Button>().On(wm.ButtonLocation, i);

        var details = Obj("LocationScreen", canvas);
        wm.Icon = Add<Image>("LocationIcon", details);
        wm.locationTitle = Label("LocationTitle", details);
        wm.locationDesc = Label("LocationDesc", details);
        // This "Price" label is a fixed caption localized with "ui_price"; the amount itself goes
        // in LocationPrice.
        Label("Price", details, "ui_price");
        wm.locationPrice = Label("LocationPrice", details);
        var quests = Obj("QuestsScreen", canvas, typeof(QuestManagerUI));
        quests.GetComponent<QuestManagerUI>().questsText = Label("Quests", quests);
        var tabs = Add<WorldMap_Tabs>("Tabs", canvas);
        (tabs.LocationScreen, tabs.QuestsScreen) = (details, quests);
        // Tab index 0 selects the location screen and 1 the quests screen, matching the screens
        // assigned above.
        tabs.buttons = new[] { ImageButton("TabLocations", tabs.gameObject, "ui_locations").On(tabs.SelectTab, 0), ImageButton("TabQuests", tabs.gameObject, "questEverydayQuests").On(tabs.SelectTab, 1) };

        wm.maxCoins = Label("Coins", canvas);
        wm.maxGems = Label("Gems", canvas);
        wm.locationsCounter = Label("LocationsCounter", canvas);
        ImageButton("ButtonBack", canvas, "ui_back").On(wm.ButBack);
        ImageButton("ButtonNext", canvas, "ui_next").On(wm.ButStartGame);
        wm.TutButton = ImageButton("TutButton", canvas, "locations_tutorial").On(wm.ButtonShowTutWarning).gameObject;
        // The warning's text label has no key, so code must write it.
        wm.WarningGo = Panel("Warning", canvas, null, Button("ButtonContinue", null, "ui_yes").On(wm.ButContinue), Button("ButtonCancel", null, "ui_no").On(wm.ButBackWarning));
        wm.TutorialWarning = Panel("TutorialWarning", canvas, "ui_tutorialAsk", Button("ButtonStartTutorial", null, "ui_yes").On(wm.ButtonStartTutorial), Button("ButtonSkipTutorial", null, "ui_no").On(wm.ButtonSkipTutorial));
    }
}
