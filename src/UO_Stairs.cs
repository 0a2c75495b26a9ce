using UnityEngine;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// Stairs that end the current floor: they save progress, update depth and clear-streak counters,
/// unlock later areas, and load the next scene for the current location.
/// </summary>
public class UO_Stairs : IUO {

    public override void OnUse() {

        GameManager gm = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameManager>();

        // The stored level seed is dropped so the next floor is generated fresh instead of
        // reloading this one.
        PlayerPrefs.DeleteKey("SeedJSON");

        gm.SavePrefs();

        // The existing comment misreads the test: it passes whenever Endless is on, or whenever
        // this is not floor 5. So the floor-5 exit only skips the depth count outside Endless
        // mode.
        if (PlayerPrefs.GetInt("Endless") != 0 || gm.curDungLvl != 5) { //If we are not in Endless mode OR we are not on the 5'th floor now.

            // Shop and ambush floors are side trips and are not counted toward the total depth.
            if (gm.location != Locations._shop && gm.location != Locations._ambush) {
                PlayerPrefs.SetInt("realDeep", PlayerPrefs.GetInt("realDeep") + 1); // We should not add additional depth on shop floor
            }
        }

        PlayerPrefs.SetInt("FirstAwake", 1);

        // The explorer achievement is only reported for an authenticated user, and only when no
        // Container objects are left in the scene. The result callback ignores success.
        if (Social.localUser.authenticated) {

            Container[] containers = FindObjectsOfType<Container>();

            if (containers.Length == 0) {
                Social.ReportProgress("YOUR_ACHIEVEMENT_EXPLORER_ID", 100.0f, success => {
                });
            }
        }

        // The clear streak grows by one on a cleared or mob-free floor, and any other floor resets
        // it to zero.
        if (PlayerPrefs.GetInt("thisIsClear") == 1 || gm.mobsCount == 0) { // Если прошла "чистка" или не были убиты ни одного моба
            PlayerPrefs.SetInt("clearsList", PlayerPrefs.GetInt("clearsList") + 1); //Считаем, что эта локация чистая и пополняем кол-во чисты локаций на 1
        } else { // иначе
            PlayerPrefs.SetInt("clearsList", 0); // Обнуляем число чисты локаций.
        }

        // There is no break after this block. A tutorial location still falls into the switch
        // below, which has no tutorial case, so this LoadScene is the only one issued.
        if (gm.location == Locations.tutorial) { // Проверка на туториал
            PlayerPrefs.SetInt("tutorialComplete", 1); // Туториал пройден - ставим флажок
            Fading.LoadScene("floor_catacombs", false, true); // и загружаем катаж-1
        }

        switch (gm.location) {

            case Locations.catacombs:

                // Floors 1 to 4, or any floor in Endless mode, lead to another floor of the same
                // area. Floor 5 outside Endless leads to the boss level, and curDeep restarts at
                // 1.
                if (gm.curDungLvl < 5 || PlayerPrefs.GetInt("Endless") == 1) {

                    PlayerPrefs.SetInt("curDeep", gm.curDungLvl + 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень
                    Fading.LoadScene("floor_catacombs", false, true); //Переходим на следующую локацию

                } else { //В случае, если мы переходим на локацию с боссом

                    PlayerPrefs.SetInt("curDeep", 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень

                    if (PlayerPrefs.GetInt("catacombsBoss") == 0) { //Выдаём достижение, что игрок добрался до катакомб с боссом
                        PlayerPrefs.SetInt("catacombsBoss", 1);
                    }

                    // Boss music is switched before the scene load, and the boss exit cases switch
                    // back to dungeon music.
                    FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.BOSS);

                    Fading.LoadScene("floor_catacombsBoss", false, true); // Переходим на следующую локацию
                }
                break;

            // Crypt and tomb have no boss check, so their depth keeps rising with no cap.
            case Locations.crypt:

                PlayerPrefs.SetInt("curDeep", gm.curDungLvl + 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень
                Fading.LoadScene("floor_crypt", false, true); //Переходим на следующую локацию

                break;

            case Locations.catacombsBoss: // Босс катаж

                FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.DUNGEON);

                if (PlayerPrefs.GetInt("prison") == 0) {
                    PlayerPrefs.SetInt("prison", 1);
                }

                if (PlayerPrefs.GetInt("catacombsEndless") == 0) {
                    PlayerPrefs.SetInt("catacombsEndless", 1);
                }

                // The boss exits pass true as the second LoadScene argument, except the
                // water-dungeon boss exit, which passes false.
                Fading.LoadScene("floor_prison", true, true); //Переходим на следующую локацию
                break;

            case Locations.prison:

                if (gm.curDungLvl < 5 || PlayerPrefs.GetInt("Endless") == 1) {

                    PlayerPrefs.SetInt("curDeep", gm.curDungLvl + 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень
                    Fading.LoadScene("floor_prison", false, true); //Переходим на следующую локацию

                } else { //В случае, если мы переходим на локацию с боссом

                    FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.BOSS);

                    PlayerPrefs.SetInt("curDeep", 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень

                    if (PlayerPrefs.GetInt("prisonBoss") == 0) { //Выдаём достижение, что игрок добрался до тюрьмы с боссом
                        PlayerPrefs.SetInt("prisonBoss", 1);
                    }

                    Fading.LoadScene("floor_prisonBoss", false, true); // Переходим на следующую локацию
                }
                break;

            case Locations.prisonBoss: // Босс тюрьмы

                FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.DUNGEON);

                // Tomb is only unlocked when neither tomb flag is set yet, so an existing
                // tombEndless unlock blocks it.
                if (PlayerPrefs.GetInt("tomb") == 0 && PlayerPrefs.GetInt("tombEndless") == 0) {
                    PlayerPrefs.SetInt("tomb", 1);
                }

                if (PlayerPrefs.GetInt("prisonEndless") == 0) {
                    PlayerPrefs.SetInt("prisonEndless", 1);
                }

                Fading.LoadScene("floor_waterDung", true, true); //Переходим на следующую локацию
                break;

            case Locations.tomb:

                PlayerPrefs.SetInt("curDeep", gm.curDungLvl + 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень
                Fading.LoadScene("floor_tomb", false, true); //Переходим на следующую локацию

                break;

            case Locations.waterDung:

                if (gm.curDungLvl < 5 || PlayerPrefs.GetInt("Endless") == 1) {

                    PlayerPrefs.SetInt("curDeep", gm.curDungLvl + 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень
                    Fading.LoadScene("floor_waterDung", false, true); //Переходим на следующую локацию

                } else { //В случае, если мы переходим на локацию с боссом

                    FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.BOSS);

                    PlayerPrefs.SetInt("curDeep", 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень

                    if (PlayerPrefs.GetInt("waterDungBoss") == 0) { //Выдаём достижение, что игрок добрался до водного данжа с боссом
                        PlayerPrefs.SetInt("waterDungBoss", 1);
                    }

                    Fading.LoadScene("floor_waterDungBoss", false, true); // Переходим на следующую локацию
                }
                break;

            case Locations.waterDungBoss: // Босс водного данжа

                FindObjectOfType<MusicController>().ChangeState(MusicController.MUSIC_STATE.DUNGEON);

                if (PlayerPrefs.GetInt("ruins") == 0  && PlayerPrefs.GetInt("ruinsEndless") == 0) {
                    PlayerPrefs.SetInt("ruins", 1);
                }

                if (PlayerPrefs.GetInt("waterDungEndless") == 0) {
                    PlayerPrefs.SetInt("waterDungEndless", 1);
                }

                Fading.LoadScene("floor_ruins", false, true); //Переходим на следующую локацию
                break;

            case Locations.ruins:

                if (gm.curDungLvl < 5 || PlayerPrefs.GetInt("Endless") == 1) {

                    PlayerPrefs.SetInt("curDeep", gm.curDungLvl + 1); // Переходим на следующий этаж данжа и попадаем на его 1 уровень
                    Fading.LoadScene("floor_ruins", false, true); //Переходим на следующую локацию

                } else { //В случае, если мы переходим на локацию с боссом

                    // Unlike the other areas, the ruins finale does not reset curDeep to 1. It
                    // goes one level deeper, so the floor-5 exit gives depth 6, and it reloads
                    // floor_ruins rather than a separate boss scene.
                    PlayerPrefs.SetInt("curDeep", gm.curDungLvl + 1); // Переходим на финальный этаж руин

                    if (PlayerPrefs.GetInt("altarOfLight") == 0) { //Выдаём достижение, что игрок добрался до руин с боссом
                        PlayerPrefs.SetInt("altarOfLight", 1);
                    }

                    if (PlayerPrefs.GetInt("ruinsEndless") == 0) { //Выдаём достижение, что игрок добрался до руин с боссом
                        PlayerPrefs.SetInt("ruinsEndless", 1);
                    }

                    // Reaching the end of the ruins turns on Endless mode globally. From then on,
                    // every area's floor-5 check lets the player continue to deeper floors.
                    PlayerPrefs.SetInt("Endless", 1); // Добавляем возможность играть в бесконечный режим

                    Fading.LoadScene("floor_ruins", false, true); // Переходим на следующую локацию
                }
                break;

            case Locations._shop: 
            case Locations._ambush:
            case Locations._treasury: // Проверка на сетевые локации

                // Side locations return to the scene saved in "loc". That key must hold a valid
                // scene name, or the load fails.
                Fading.LoadScene(PlayerPrefs.GetString("loc"), false, true); // Загружаем локацию, на которой мы были перед тем, как попасть в текущую сетевую
                break;
        }
    }
}
