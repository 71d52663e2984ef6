/*
 * Drives a loading overlay. Each public Load method shows loadingImage, raises the shared loading
 * flag and starts a coroutine that swaps sprites and localized captions every 0.3 seconds. The
 * matching Stop method lowers that flag, and the coroutine then hides the image and ends. Captions
 * come from the LanguageDict whose language equals SettingsController.instance.settings.language,
 * looked up again at every step, so a language change shows on the next caption. The level and
 * deck coroutines keep cycling their sprites until stopped. The others show each sprite once, then
 * keep the last sprite while only the captions rotate.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class LoadingController : MonoBehaviour {
	/// <summary>
	/// Static handle assigned in Awake. If several instances wake, the last one assigned is the one
	/// other scripts reach.
	/// </summary>
	public static LoadingController instance;

	public Image loadingImage;
	public Text loadingText;

	/// <summary>
	/// Shared by every coroutine: each Load method sets it true and each Stop method sets it false.
	/// Any Stop method therefore ends whichever overlay is running, not only its own kind.
	/// </summary>
	public bool loading = false;

	/// <summary>
	/// Each sprite list pairs with the LanguageDict list declared after it. The caption index runs
	/// on its own counter and wraps at the caption count, so sprites and captions pair up
	/// differently on each pass when their counts differ.
	/// </summary>
	public List<Sprite> levelLoadingSprites;
	public List<LanguageDict> levelLoadingTexts2;

	public List<Sprite> battleLoadingSprites;
	public List<LanguageDict> battleLoadingTexts2;

	public List<Sprite> chestLoadingSprites;
	public List<LanguageDict> chestLoadingTexts2;

	public List<Sprite> levelingLoadingSprites;
	public List<LanguageDict> levelingLoadingTexts2;

	public List<Sprite> shopLoadingSprites;
	public List<LanguageDict> shopLoadingTexts2;

	public List<Sprite> campLoadingSprites;
	public List<LanguageDict> campLoadingTexts2;

	public List<Sprite> endLoadingSprites;
	public List<LanguageDict> endLoadingTexts2;

	public List<Sprite> deckLoadingSprites;
	public List<LanguageDict> deckLoadingTexts;

	public List<Sprite> victoryLoadingSprites;
	public List<LanguageDict> victoryLoadingTexts;

	public List<Sprite> gameOverLoadingSprites;
	public List<LanguageDict> gameOverLoadingTexts;

	/// <summary>
	/// Registers this component as the instance that other scripts use to start and stop overlays.
	/// </summary>
	void Awake() {
		instance = this;
	}

	/// <summary>
	/// Calling any Load method while an overlay is running starts a second coroutine that writes to
	/// the same image and text.
	/// </summary>
	public void LoadLevel() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(LevelLoading());
	}

	/// <summary>
	/// Only lowers the flag; the coroutine notices it at its next check and hides the image itself.
	/// </summary>
	public void StopLevelLoad() {
		loading = false;
	}

	/// <summary>
	/// Cycles the sprites for as long as loading stays true. With 2 sprites and 3 captions, the
	/// steps show sprite0/caption0, sprite1/caption1, sprite0/caption2, sprite1/caption0, because i
	/// keeps counting across passes instead of restarting with the sprites.
	/// </summary>
	IEnumerator LevelLoading() {
		int i = 0;
		while (loading) {
			// With no pictures the loop waits a frame, so it never spins without yielding.
			if (levelLoadingSprites.Count == 0) {
				yield return null;
			}
			foreach (Sprite sprite in levelLoadingSprites) {
				// Checked before every sprite, so a Stop during the 0.3-second wait ends the
				// overlay at the next step rather than after the rest of the pass.
				if (!loading) {
					loadingImage.gameObject.SetActive(false);
					yield break;
				}
				loadingImage.sprite = sprite;
				// i indexes captions, not sprites; it is reset only when it reaches the caption
				// count two lines below.
				loadingText.text = levelLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
				yield return new WaitForSeconds(0.3f);
				++i;
				// Recounts the caption list of the current language, so after a language change
				// the wrap uses the new list's length.
				if (i == levelLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
					i = 0;
				}
			}
		}
		// Reached when the flag drops during the last sprite's wait of a pass, or during the
		// one-frame wait taken when there are no sprites.
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadBattle() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(BattleLoading());
	}

	/// <summary>
	/// Like every Stop method, has no effect if a Load call comes after it, because Load sets the
	/// flag true again.
	/// </summary>
	public void StopBattleLoad() {
		loading = false;
	}

	/// <summary>
	/// Runs in two phases. First comes one pass over the sprites that completes regardless of
	/// loading, then a caption-only loop until loading is false. With 4 sprites the overlay lasts
	/// at least 4 × 0.3 = 1.2 seconds, even if StopBattleLoad is called at once.
	/// </summary>
	IEnumerator BattleLoading() {
		int i = 0;
		// The flag is not read in this pass, so stopping early only skips the caption loop that
		// follows.
		foreach (Sprite sprite in battleLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = battleLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == battleLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		// The image keeps the last sprite of the pass, and i carries on from where the pass left
		// it, so captions continue in sequence.
		while (loading) {
			loadingText.text = battleLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == battleLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		// After a Stop call this runs only once the current 0.3-second wait finishes.
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadLeveling() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(LevelingLoading());
	}

	public void StopLevelingLoad() {
		loading = false;
	}

	/// <summary>
	/// Same two-phase pattern as BattleLoading, using the leveling sprite and caption lists.
	/// </summary>
	IEnumerator LevelingLoading() {
		int i = 0;
		foreach (Sprite sprite in levelingLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = levelingLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == levelingLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		while (loading) {
			loadingText.text = levelingLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == levelingLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadChest() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(ChestLoading());
	}

	public void StopChestLoad() {
		loading = false;
	}

	/// <summary>
	/// Same two-phase pattern as BattleLoading, using the chest sprite and caption lists.
	/// </summary>
	IEnumerator ChestLoading() {
		int i = 0;
		foreach (Sprite sprite in chestLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = chestLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == chestLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		while (loading) {
			loadingText.text = chestLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == chestLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadShop() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(ShopLoading());
	}

	public void StopShopLoad() {
		loading = false;
	}

	/// <summary>
	/// Same two-phase pattern as BattleLoading, using the shop sprite and caption lists.
	/// </summary>
	IEnumerator ShopLoading() {
		int i = 0;
		foreach (Sprite sprite in shopLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = shopLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == shopLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		while (loading) {
			loadingText.text = shopLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == shopLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadCamp() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(CampLoading());
	}

	public void StopCampLoad() {
		loading = false;
	}

	/// <summary>
	/// Same two-phase pattern as BattleLoading, using the camp sprite and caption lists.
	/// </summary>
	IEnumerator CampLoading() {
		int i = 0;
		foreach (Sprite sprite in campLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = campLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == campLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		while (loading) {
			loadingText.text = campLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == campLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadEnd() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(EndLoading());
	}

	public void StopEndLoad() {
		loading = false;
	}

	/// <summary>
	/// Same two-phase pattern as BattleLoading, using the end sprite and caption lists.
	/// </summary>
	IEnumerator EndLoading() {
		int i = 0;
		foreach (Sprite sprite in endLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = endLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == endLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		while (loading) {
			loadingText.text = endLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == endLoadingTexts2.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadDeck() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(DeckLoading());
	}

	public void StopDeckLoad() {
		loading = false;
	}

	/// <summary>
	/// Same continuous cycling as LevelLoading, with deckLoadingSprites and deckLoadingTexts. The
	/// sprites repeat until the flag drops, which is checked before each sprite.
	/// </summary>
	IEnumerator DeckLoading() {
		int i = 0;
		while (loading) {
			// With no pictures the loop waits a frame, so it never spins without yielding.
			if (deckLoadingSprites.Count == 0) {
				yield return null;
			}
			foreach (Sprite sprite in deckLoadingSprites) {
				if (!loading) {
					loadingImage.gameObject.SetActive(false);
					yield break;
				}
				loadingImage.sprite = sprite;
				loadingText.text = deckLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
				yield return new WaitForSeconds(0.3f);
				++i;
				if (i == deckLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
					i = 0;
				}
			}
		}
		// Reached when the flag drops during the last sprite's wait of a pass, or during the
		// one-frame wait taken with no deck sprites.
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	public void LoadVictory() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(VictoryLoading());
	}

	public void StopVictoryLoad() {
		loading = false;
	}

	/// <summary>
	/// Same two-phase pattern as BattleLoading, with the victory lists. The sprites play once in
	/// full before any Stop call takes effect.
	/// </summary>
	IEnumerator VictoryLoading() {
		int i = 0;
		foreach (Sprite sprite in victoryLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = victoryLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == victoryLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		while (loading) {
			loadingText.text = victoryLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == victoryLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}

	/// <summary>
	/// Re-raises the shared flag, so a Stop issued before this call does not carry over into the
	/// new overlay.
	/// </summary>
	public void LoadGameOver() {
		loadingImage.gameObject.SetActive(true);
		loading = true;
		StartCoroutine(GameOverLoading());
	}

	public void StopGameOverLoad() {
		loading = false;
	}

	/// <summary>
	/// Same two-phase pattern as BattleLoading, with the game-over lists. The captions keep
	/// rotating on the last sprite until StopGameOverLoad or any other Stop method lowers the flag.
	/// </summary>
	IEnumerator GameOverLoading() {
		int i = 0;
		foreach (Sprite sprite in gameOverLoadingSprites) {
			loadingImage.sprite = sprite;
			loadingText.text = gameOverLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == gameOverLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		while (loading) {
			loadingText.text = gameOverLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list[i];
			yield return new WaitForSeconds(0.3f);
			++i;
			if (i == gameOverLoadingTexts.Where(x => x.language == SettingsController.instance.settings.language).FirstOrDefault().list.Count()) {
				i = 0;
			}
		}
		// Hides the overlay so the next Load call starts from a hidden image that it shows again
		// itself.
		loadingImage.gameObject.SetActive(false);
		yield return null;
	}
}
