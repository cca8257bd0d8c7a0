/*
 * Draws an immediate-mode menu system over a fixed 1280x800 layout: main menu, theme grid,
 * per-theme stage map, purchase page, credits, a download confirm dialog and a download progress
 * bar. Each Show method draws one screen and handles its buttons in the same call, so it must run
 * once per GUI pass. Screen changes go through gui.SetMode, and a MainGUI on the same object
 * decides which Show method runs next. Theme bundles are fetched through the AssetBundleManager,
 * one at a time from a queue, with completion callbacks that update PlayerPrefs and the existTheme
 * flags. Start must finish before any Show method runs, because it builds every texture array, the
 * per-theme lap data and the animated start sprite.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using NG;

public class GUIMenu : MonoBehaviour
{
	private const int VERSION = 1;
	public bool showDebugDevice = true;
	
	
		/// <summary>
		/// Moves at 40 units per second in Update and wraps back to -50 once it passes 1280.
		/// </summary>
		float carPosX = -50;
		
		public GUIStyle gs;
		public GUIStyle gsBG;
		public GUIStyle gsCoin;
		
		/// <summary>
		/// Both references are taken from this GameObject in Start, and almost every method goes
		/// through them.
		/// </summary>
		MainGUI gui;

		AssetBundleManager abm;
		/// <summary>
		/// Number of themes, computed in Start as total stages divided by MaxStageInTheme. For
		/// example, 35 stages gives 7. It sizes existTheme, purchaseThemes and txStageName.
		/// </summary>
		int themeSize;
		int themeTitleSize;
		const int MaxStageInTheme = 5;
		const int themeCPP = 8;
		/// <summary>
		/// Set by CheckExist so that Start skips the scan if a download callback already ran it.
		/// </summary>
		bool checkExist = false;
		/// <summary>
		/// One entry per theme, with index theme-1. Each entry is true when that theme's .unity3d
		/// bundle file exists on disk.
		/// </summary>
		public bool[] existTheme;
		/// <summary>
		/// Static, so the value is shared by every instance. ShowPurchaseTheme compares it with
		/// selectedTheme to draw the best badge.
		/// </summary>
		public static int bestTheme;
		/// <summary>
		/// Static and 1-based. It keeps the last chosen theme even if this component is destroyed
		/// and recreated.
		/// </summary>
		static int selectedTheme = 1;
		
		/// <summary>
		/// Highest cleared global stage number, read once in Start. Stage num is playable while num
		/// &lt;= clearStage + 1.
		/// </summary>
		int clearStage;
		float ratioH;
		float delay = 1f;
		
		float creditTime = 0f;
		
		/// <summary>
		/// Theme number of the bundle currently downloading. DownloadedTheme uses it for both its
		/// PlayerPrefs key and the list removal.
		/// </summary>
		int downloadTheme = 0;
		/// <summary>
		/// Each AddDownloadTheme call overwrites this, so the flag from the last queued theme
		/// decides whether the theme screen opens after the queue drains.
		/// </summary>
		bool showThemeAfterDownload = false;
		/// <summary>
		/// Download queue in insertion order. Only element 0 is downloaded at a time, and it is
		/// removed when its callback fires, whether or not the download succeeded.
		/// </summary>
		List<int> wantDownloadThemeList = new List<int>();
		Sprite sbStart;
		public int totalTrophy = 0;
		int totalCoin = 0;
		int totalStar = 0;
		
		/// <summary>
		/// Indexed by theme-1. Start sizes it to themeSize and marks only the first theme.
		/// </summary>
		public bool[] purchaseThemes;

		Texture txDownloadConfirmBG, txButtonOK, txButtonCancel;
		Texture txMainBg, txMainURL, txMainButtonBG, txButtonOption, txButtonOrigin, txButtonEspresso, txBack, txFacebook, txCreditBG, txCreditButton;
		Texture txDownloadBG, txDownloadBar;

		Texture txStageTitle, txStageLoad
				, txTrophyBG, txGarage, txCoinBG, txTotalTrophy, txTotalCoin, txTotalStar
				, txStageBG, txLapTimeBG;
		Texture[] txStageName;
		Texture[] txTheme;
		Texture[] txStageNum;
		Texture[] txStageMode;//노멀 하드
		Texture[] txTimeNumber;
		Texture[] txStageLapTimeNumber;
		Texture txStageIcon;
		Texture txStageCoinBG;
		Texture txButtonPurchase;
		Texture txPurchaseBtPlay;
		Texture txStageLapTimeText;
		Texture txStageCommingSoon, txStageCommingSoonDate, txTimeColon;
		Texture txStageLock;
		Texture[] txAward;
		Texture[] txCoins;
		Texture[] txStars;
		Texture txThemeBG
				,txThemeIconLock, txThemeIconBuy, txThemeIconBuy10, txThemeCommingSoon, txThemeUpdateDate;
		Texture[] txThemeTitle;
		Texture[] txThemePage;
		Texture[] txPurchaseBG;
		Texture txPurchaseBest;
		Texture txPrevious, txNext;

		/// <summary>
		/// Shared back button rectangle used by the purchase, stage, credit and theme screens.
		/// </summary>
		Rect rtButtonBack = new Rect(-460f, 700f-10, 91f, 91f);

		/// <summary>
		/// Lap times in centiseconds and award indices for the stages of the selected theme,
		/// indexed by stage position within the theme (0 to 4). Both are replaced together by
		/// SetData.
		/// </summary>
		int[] arrLapTime;
		int[] arrAward;
		int selectedStage = 0;

		public int buyTheme = 1;
		string linkURL = string.Empty;

		public void InventorySucceeded()
		{
		}

		/// <summary>
		/// Adds the download theme.
		/// </summary>
		/// <param name="theme">Theme.</param>
		public void AddDownloadTheme(int theme, bool showTheme = false)
		{
				print("AddDownloadTheme : " + theme + " showTheme = " + showTheme);
				showThemeAfterDownload = showTheme;
				wantDownloadThemeList.Add(theme);
		}

		/// <summary>
		/// The OK and Cancel buttons both close the dialog through gui. Only OK starts processing
		/// the queued list.
		/// </summary>
		public void ShowDownloadConfirm()
		{
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(0f, 290f, 726f, 216f), txDownloadConfirmBG);
				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(103f, 432f, 154f, 54f), txButtonOK, ratioH))
				{
						PlayBtSound();
						gui.ShowDownloadConfirm(false);
						StartThemeListDownload();
				}

				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(257f, 432f, 154f, 54f), txButtonCancel, ratioH))
				{
						PlayBtSound();
						gui.ShowDownloadConfirm(false);
				}
		}
		/// <summary>
		/// Both arrays must already exist from SetData, and stage must be 1 to their length,
		/// otherwise the index throws.
		/// </summary>
		public void ChangeData(int stage, int time, int award)
		{
				print("ChangeData");
				arrLapTime[stage - 1] = time;
				arrAward[stage - 1] = award;
		}
		public void SetBestTheme(int theme)
		{
				bestTheme = theme;
		}

		public void ConsumePurchaseFailedEvent(string error)
		{
		}

		public void ConsumePurchaseSucceededEvent(int themeNumber)
		{
				PurchaseSuccessful(themeNumber);
				gui.SetMode(MainGUI.GUIMode.THEME);
		}	

		public void Restored()
		{
		}

		/// <summary>
		/// A themeNumber of 0 means "use the currently selected theme". The resolved number must be
		/// 1 to themeSize so that SetPurchaseTheme can index purchaseThemes.
		/// </summary>
		public void PurchaseSuccessful (int themeNumber = 0)
		{
				if(themeNumber == 0)
				{
						themeNumber = selectedTheme;
				}
				print("PurchaseSuccessful : " + themeNumber);
				SetPurchaseTheme(themeNumber);
		}

		public void PurchaseFailed(string error)
		{
		}

		public void SetData(int[] times, int[] awards)
		{
				arrLapTime = times;
				arrAward = awards;
		}

		/// <summary>
		/// txPurchaseBG has themeSize + 1 entries, so selectedTheme indexes it directly without
		/// subtracting 1.
		/// </summary>
		public void ShowPurchaseTheme()
		{
				NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(0, 0, 1280, 800), txPurchaseBG[selectedTheme], ratioH);
				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(-105f, 356f, 52f, 52f), txPurchaseBtPlay, ratioH))
				{
						// The config key pads the theme to two digits. For example, theme 3 looks
						// up "MovieURL03". This local variable hides the linkURL field.
						string linkURL = gui.GetConfigData(string.Format("MovieURL{0:00}", selectedTheme));
						gui.DebugPrint(linkURL);
						if(0 < linkURL.Length)
						{
								Application.OpenURL(linkURL);
						}
				}
				if(selectedTheme == bestTheme)
						NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(-433f, 154f, 117f, 45f), txPurchaseBest, ratioH);
				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, rtButtonBack, txBack, ratioH))
				{
						PlayBtSound();
						gui.SetMode(MainGUI.GUIMode.THEME);
				}
		}
		public void ShowCoinBar()
		{
				// A rectangle size of 0 is passed to the Ratio drawing calls throughout, which
				// leaves the drawn size to NGG.
				if(NGG.ButtonRatio(NGGUI.LAYOUT.LayoutCT, new Rect(-187f, 45f, 0f, 0f), txGarage))
				{
						gui.SetMode(MainGUI.GUIMode.GARAGE);
				}
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(79, 45f, 0f, 0f), txTrophyBG);
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(275f, 45f, 0f, 0f), txCoinBG);
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(-80+22f, 73-20f, 0f, 0f), txTotalTrophy);
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(125+22f, 74-20f, 0f, 0f), txTotalCoin);
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(326f, 70-20f, 0f, 0f), txTotalStar);
				// The totals are copied from the game state only once, in Start, so these labels
				// do not change while this component lives.
				NGG.LabelRatio(NGGUI.LAYOUT.LayoutCT, new Rect(-31f, 55f, 0f, 0f), "" + totalTrophy, gsCoin, Color.black);
				NGG.LabelRatio(NGGUI.LAYOUT.LayoutCT, new Rect(178f, 55f, 0f, 0f), "" + totalCoin, gsCoin, Color.black);
				NGG.LabelRatio(NGGUI.LAYOUT.LayoutCT, new Rect(358f, 55f, 0f, 0f), "" + totalStar, gsCoin, Color.black);
		}	
		public void ShowStage()
		{
				// Stage screen for selectedTheme. Stage icons become buttons only for stages up to
				// clearStage + 1, and clicking one records selectedStage, shows loading and asks
				// GameController to load that global stage number.
				NGG.SetRatio(ratioH);
				NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(0, 0, 1280, 800), txStageBG, ratioH);
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(-364f, 42f, 0f, 0f), txStageTitle);
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(-39f, 304f, 0f, 0f), txStageLoad);
				ShowCoinBar();
				// Centres the theme's name image with integer arithmetic. A 400-pixel-wide image
				// gives 161 - (1280 - 400) / 2 = -279.
				Texture t = txStageName[selectedTheme - 1];

				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(161-(1280-t.width)/2, 158f, t.width, t.height), t);

				int w = 208;
				int h = 208;

				GameController gc = GameObject.Find ("GameController").GetComponent<GameController>();
				// Screen positions of the five stage icons in 1280-wide coordinates. The count
				// matches MaxStageInTheme, so the loop never reads past the end.
				Vector2[] posArray = 
						new Vector2[] { new Vector2(205f, 217f), new Vector2(384f, 459f), new Vector2(541f, 217f)
						, new Vector2(875f, 217f), new Vector2(712f, 459f) };
				for(int i = 0; i < MaxStageInTheme; ++i)
				{
						int num = GetStageNumber(selectedTheme, i + 1);
						int lapTime = 0;
						int ia = 0;
						// Example: with theme 2 and i = 2, num is 8. If clearStage is 7, stage 8
						// is the next playable stage and is drawn as clear.
						bool clear = (num <= clearStage + 1);
						// Converts the left-edge x to a centre-top offset. The first icon at 205
						// gives 205 - 640 + 104 = -331.
						int startX = (int)(posArray[i].x - 640f + w / 2);
						int startY = (int)posArray[i].y;
						if(clear){
								// The lap time is read only for playable stages. The award index
								// is read whenever i is inside arrLapTime, so both arrays are
								// assumed to have the same length.
								lapTime = arrLapTime[i];
						}
						if(i < arrLapTime.Length)
								ia = arrAward[i];

						if(!clear){
								NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(startX, startY, w, h), txStageIcon, ratioH);
						}else{							
								if(NGG.ButtonRatio(NGGUI.LAYOUT.LayoutCT, new Rect(startX, startY, w, h), txStageIcon))
								{
										PlayBtSound();
										selectedStage = num; 
										gui.ShowLoading(true);
										gc.LoadStage(num);
								}
						}
						int x = startX - 50;
						// Single-digit stage numbers are shifted 10 units right so that they sit
						// centred on the label area.
						if(num < 10) x = startX - 40;
						NGG.LabelRatio(NGGUI.LAYOUT.LayoutCT, new Rect(x, startY + 3, 85f, 37f), "" + num, gs, Color.black);
						if(clear)
						{
								float px = startX - 6;
								float py = startY + 92f + 22f;

								//coins
								int coin = 0;
								int star = 0;
								// Each stage's coin and star flags live in PlayerPrefs under keys
								// such as "Coin_8". Any stored value other than 1 selects texture
								// 0.
								if(PlayerPrefs.GetInt("Coin_" + num) == 1)
										coin = 1;							
								if(PlayerPrefs.GetInt("Star_" + num) == 1)
										star = 1;							
								NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(px, py, 130f, 58f), txStageCoinBG);
								NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(px - 28f, py + 10f, 38f, 39f), txCoins[coin]);
								NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(px + 20f, py + 8f, 42f, 43f), txStars[star]);
								NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(startX, startY + 46f - 22f, 0f, 0f), txAward[ia]);
								// A lap time of 0 means no recorded time, so the time bar and
								// digits are skipped.
								if(0 < lapTime)
								{
										//lap time bar
										float py1 = startY + 156f + 22f;
										NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(startX, py1, 0f, 0f), txLapTimeBG);

										//laptime
										NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(startX-44, py1+4f, 38f, 25f), txStageLapTimeText);
										DrawStageLapTime(lapTime, new Rect(startX + w/2 - 130f, py1+4f, 21f, 24f), NGGUI.LAYOUT.LayoutCT);
								}
						}else{
							NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(startX, startY + 45f, 0f, 0f), txStageLock);
						}
				}
				if(1 < selectedTheme)
				{
						// Changing the theme here also reloads arrLapTime and arrAward through
						// SelectedTheme before the next frame draws them.
						if(NGG.ButtonRatio(NGGUI.LAYOUT.LayoutCT, new Rect(-491f, 407f, 87f, 80f), txPrevious))
						{
								selectedTheme--;
								SelectedTheme(selectedTheme);
						}
				}
				// Next is shown only while both limits allow it. buyTheme is at least 2 after
				// Start, so with buyTheme 2 the button never appears, and with buyTheme 5 themes
				// up to 4 can be reached.
				if(selectedTheme < themeSize && selectedTheme < buyTheme -1 )
				{
						if(NGG.ButtonRatio(NGGUI.LAYOUT.LayoutCT, new Rect(494, 407f, 87f, 80f), txNext))
						{
								selectedTheme++;
								SelectedTheme(selectedTheme);
						}
				}

				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, rtButtonBack, txBack, ratioH))
				{
						PlayBtSound();
						gui.SetMode(MainGUI.GUIMode.THEME);
						print("MainGUI.GUIMode.THEME");
				}
		}
		/// <summary>
		/// Draws mm:ss:cc from centiseconds using digit textures. For 7523: m = 1, s = 15, c = 23,
		/// giving 01:15:23. Each digit pair advances 12 units, and each colon adds an extra 8-unit
		/// gap.
		/// </summary>
		public void DrawStageLapTime(int centisecond, Rect rect, NGGUI.LAYOUT layout)
				{
				int m = centisecond / 100 / 60;
				int s = (centisecond / 100) % 60;
				int c = centisecond % 100;
				int col_w = 12;
				int col_h = 16;
				int gap1 = 8;
				int col_adv = 12;
				float temp = -4f;
				if(layout == NGGUI.LAYOUT.LayoutCC)
				{
						// In centre-centre layout the colon is offset by half the rect width minus
						// half its own width. A width of 21 gives -10.5 + 6 = -4.5. Other layouts
						// use a fixed -4.
						temp = -rect.width/2 + col_w/2;
				}
				// Minutes above 99 give a tens digit over 9, and GetStageLapTimeTexture then logs
				// the value.
				NGG.DrawTexture(layout, new Rect(rect.x, rect.y, rect.width, rect.height), GetStageLapTimeTexture(m / 10), ratioH);
				NGG.DrawTexture(layout, new Rect(rect.x + col_adv, rect.y, rect.width, rect.height), GetStageLapTimeTexture(m % 10), ratioH);
				NGG.DrawTexture(layout, new Rect(rect.x + col_adv * 2 + temp, rect.y+6, col_w, col_h), txTimeColon, ratioH);
				NGG.DrawTexture(layout, new Rect(rect.x + col_adv * 2 + gap1, rect.y, rect.width, rect.height), GetStageLapTimeTexture(s / 10), ratioH);
				NGG.DrawTexture(layout, new Rect(rect.x + col_adv * 3 + gap1, rect.y, rect.width, rect.height), GetStageLapTimeTexture(s % 10), ratioH);
				NGG.DrawTexture(layout, new Rect(rect.x + col_adv * 4 + gap1 + temp, rect.y+6, col_w, col_h), txTimeColon, ratioH);
				NGG.DrawTexture(layout, new Rect(rect.x + col_adv * 4 + gap1 * 2, rect.y, rect.width, rect.height), GetStageLapTimeTexture(c / 10), ratioH);
				NGG.DrawTexture(layout, new Rect(rect.x + col_adv * 5 + gap1 * 2, rect.y, rect.width, rect.height), GetStageLapTimeTexture(c % 10), ratioH);
		}	
		/// <summary>
		/// Always returns false after drawing. The back button switches the mode to the main menu.
		/// </summary>
		public bool ShowCredit()
		{
				NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(0, 0, 1280, 800), txCreditBG, ratioH);
				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, rtButtonBack, txBack, ratioH))
				{
							PlayBtSound();
							gui.SetMode(MainGUI.GUIMode.MAIN_MENU);
				}
				return false;
		}
		/// <summary>
		/// Theme grid with 4 columns and 2 rows. Clicking an available theme either opens the
		/// download dialog (if it is queued), opens its stage menu, or opens the purchase page.
		/// </summary>
		public void ShowTheme()
		{
				NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(0, 0, 1280, 800), txThemeBG, ratioH);
				ShowCoinBar();

				int w = 211;
				int h = 212;

				int columnCount = 2;
				int rowCount = 4;
				int cellVGap = 30;
				int cellHGap = 45;
				// Centres the 4 columns. (211 + 30) * 4 / 2 = 482 and 241 / 2 = 120, so startX =
				// -362. The fourth column then lands at -362 + 3 * 241 = 361.
				int startX = -(w + cellVGap) * rowCount/2 + (w + cellVGap)/2;
				int startY = 178;
				for(int i = 0; i < themeCPP; ++i)
				{
						if( columnCount * rowCount < i )
								break;
						int themeNumber = i + 1;
						// Despite the variable names, i / rowCount gives the row and i % rowCount
						// the column. For example, i = 5 is in row 1, column 1.
						int rowNr = i / rowCount;
						int columnNr = i % rowCount;

						int posX = startX + (w + cellVGap) * columnNr;
						int posY = startY + (h + cellHGap) * rowNr;
						if(i < themeSize)
						{
								bool down = ExistTheme(themeNumber);
								// Theme 1 is always drawn with its unlocked icon.
								if(themeNumber == 1) down = true;

								if(NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(posX, posY, w, h), GetThemeImage(themeNumber, down), ratioH))
								{
										PlayBtSound();
										selectedTheme = themeNumber;
										// A theme still in the download queue must finish
										// downloading before its stages can open, so the confirm
										// dialog is shown instead.
										if(IsPurchaseTheme(selectedTheme))
										{
												if(ContainsWantDownloadTheme(selectedTheme))
												{
														gui.ShowDownloadConfirm(true);
												}else{
														SelectedTheme(selectedTheme);
														gui.SetMode(MainGUI.GUIMode.MENU);
												}
										}else
										{
												gui.SetMode(MainGUI.GUIMode.PURCHASE_THEME);
										}
								}
						}else{
								// Slots at or beyond themeSize are not buttons. They show the
								// first icon texture plus a notice overlay.
								NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(posX, posY, w, h), txTheme[0], ratioH);
								if(themeNumber == 0)
								{
										NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(posX - 26, posY, 161f, 74f), txThemeUpdateDate, ratioH);
								}else{
										NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(posX - 16, posY, 179f, 43f), txThemeCommingSoon, ratioH);
								}
						}
						NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(posX, posY+205, w, 25), GetThemeTitle(themeNumber), ratioH);
				}
				NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(0, 728, 12, 12), txThemePage[1], ratioH);

				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, rtButtonBack, txBack, ratioH))
				{
						print("show theme");
						PlayBtSound();
						gui.SetMode(MainGUI.GUIMode.MAIN_MENU);
				}
		}

		/// <summary>
		/// Downloads the first queued theme. Any existing bundle for it is deleted first so that a
		/// fresh copy is fetched. DownloadedTheme then calls back into this method until the queue
		/// is empty. gui.BeganDownload runs even when the queue is empty.
		/// </summary>
		public void StartThemeListDownload()
		{
				gui.BeganDownload();
				if(wantDownloadThemeList.Count <= 0) return;
				string theme = GetThemeName(wantDownloadThemeList[0]);
				downloadTheme = wantDownloadThemeList[0];
				print("StartThemeListDownload : " + theme);

				abm.Delete(theme);
				StartCoroutine(abm.DownloadScenes(theme, DownloadedTheme));
		}
		/// <summary>
		/// Single download by bundle name. Completion goes to Downloaded, not to the queue handler.
		/// </summary>
		public void StartThemeDownload(string name)
		{
				gui.BeganDownload();
				StartCoroutine(abm.DownloadScenes(name, Downloaded));
		}
		public void PlayBtSound()
		{
				audio.Play();	
		}
		/// <summary>
		/// Replaces the link button image only on success. On error the field keeps whatever it
		/// held before, which is null when Config_DownLoaded started the download.
		/// </summary>
		public IEnumerator DownloadTexture(string path)
		{
				WWW www = new WWW(path);
				yield return www;
				if(www.error == null)
				{
						txButtonOrigin = www.texture;
				}else{
						print("www.error : " + www.error);
				}
		}
		/// <summary>
		/// Clearing txButtonOrigin before the fetch hides the link button on the main menu until
		/// the new image arrives. If no path is configured, the bundled texture from Start stays.
		/// </summary>
		public void Config_DownLoaded()
		{
				print("Config_DownLoaded");
				Config cf = GetComponent<Config>();
				linkURL = cf.GetValue("Link", "URL");
				string path = cf.GetValue("Link", "path");
				if(path != null && 0 < path.Length)
				{
						txButtonOrigin = null;
						StartCoroutine(DownloadTexture(path));
				}
		}

		public void ShowMainMenu()
		{
				NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(0, 0, 1280, 800), txMainBg, ratioH);
				NGG.DrawTexture(NGGUI.LAYOUT.LayoutRT, new Rect(50f, 50f, 191f, 24f), txMainURL, ratioH);
				// The animated start sprite is drawn under an invisible button with the same
				// rectangle that Start used to build the sprite.
				sbStart.Draw();
				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(0f, 480f, 208f, 226f), null, ratioH))
				{
						gui.SetMode(MainGUI.GUIMode.THEME);
						PlayBtSound();
				}

				// Because && short-circuits, the link button is neither drawn nor clickable until
				// both a URL and its image are present.
				if(linkURL != null && 0 < linkURL.Length && txButtonOrigin != null && NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(-374f, 487f, 242f, 85f), txButtonOrigin, ratioH))
				{
						print("url = " + linkURL);
						Application.OpenURL(linkURL);
						PlayBtSound();
				}
				if(NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(-293f, 570f, 242f, 85f), txButtonEspresso, ratioH))
				{
						gui.SetMode(MainGUI.GUIMode.GARAGE);
						print("totalTrophy = " + totalTrophy);
				}
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(300+115+2-2, 673-105f, 454, 103), txMainButtonBG);
				if (NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(321f, 570f, 242f, 88f), txButtonOption, ratioH))
				{
						gui.SetMode(MainGUI.GUIMode.OPTION);
						PlayBtSound();
				}
				NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutCT, new Rect(507f, 594f, 73f, 25f), txCreditButton);
				// The credit texture is drawn first, then an invisible wider button is placed over
				// it to catch clicks.
				if (NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(520f, 594f, 100, 50), null, ratioH))
				{
						gui.SetMode(MainGUI.GUIMode.CREDIT);
				}
				string chinaVersion = "Prefabs/ChinaVersion";
				// The external page button is shown only when no resource exists at this path. The
				// check is repeated on every draw.
				if (null == Resources.Load(chinaVersion))
				{
						if (NGG.Button(NGGUI.LAYOUT.LayoutCT, new Rect(544f, 494f, 67f, 67f), txFacebook, ratioH))
						{
								Application.OpenURL("https://www.facebook.com/examplegamepage");
						}
				}
				GUIStyle s = new GUIStyle();
				s.normal.textColor = Color.white;
				NGG.Label(NGGUI.LAYOUT.LayoutLB, new Rect(10, -280, 200, 300), "Ver." + gui.GetVersion(), s);		
		}

		/// <summary>
		/// The bar appears only strictly between 0 and 1. Its width scales with progress: at 0.5 it
		/// is 197.5 units before ratioH scaling. It is offset by the popup's top-left corner
		/// through RectAdd.
		/// </summary>
		public void ShowDownloadPopup()
		{
				float ratio = abm.GetDownloadRatio();
				if(0f < ratio && ratio < 1f)
				{
						Rect rtPopup = NGG.Layout(NGGUI.LAYOUT.LayoutCC, NGG.RectByScale(0f, 0f, 451f, 127f, ratioH));
						Rect rect = NGG.Layout(NGGUI.LAYOUT.LayoutLT, NGG.RectByScale(28f, 82f, 395f * ratio, 19f, ratioH));
						NGG.DrawTexture(NGGUI.LAYOUT.LayoutLT, rtPopup, txDownloadBG);
						NGG.DrawTexture(NGGUI.LAYOUT.LayoutLT, NGG.RectAdd(rect, new Rect(rtPopup.x, rtPopup.y, 0f, 0f)), txDownloadBar);
				}
		}
		/// <summary>
		/// Builds the bundle name from a platform prefix and the theme number. For example, theme 3
		/// on Android gives "Android_CappuccinoTheme3". Unlisted platforms use the "PC_" prefix.
		/// </summary>
		public string GetThemeName(int themeNumber)
		{
			string platform = "PC_";
			if (Application.platform == RuntimePlatform.Android)
			{
				platform = "Android_";
		}
			else if (Application.platform == RuntimePlatform.IPhonePlayer)
			{
				platform = "iPhone_";
			}
		else if (Application.platform == RuntimePlatform.OSXEditor)
			{
				platform = "OSX_";
			}

			string path = platform + "CappuccinoTheme" + themeNumber;

			return path;
		}

		/// <summary>
		/// Loaded the specified load.
		/// </summary>
		/// <param name="load">If set to <c>true</c> load.</param>
		public void Loaded(bool load)
		{
				print("Loaded load = " + load);
				SendMessage("LoadStage", selectedStage);
		}
		
		/// <summary>
		/// On success, records the theme under selectedTheme rather than the downloaded name, then
		/// rescans existing bundles. On error, it only ends the download state.
		/// </summary>
		public void Downloaded(string error)
		{
				if(!string.IsNullOrEmpty(error))
				{
						Debug.Log("Downloaded down = " + error);
						gui.EndedDownload();
						return;
				}
				PlayerPrefs.SetInt("Theme" + selectedTheme, 1);
				gui.EndedDownload();
				CheckExist();
				if(gui.GetMode() == MainGUI.GUIMode.PURCHASE_THEME)
				{
						gui.SetMode(MainGUI.GUIMode.THEME);
				}
		}
		public void DebugPrint(string text)
		{
				if(showDebugDevice)
				{
						gui.DebugPrint(text);
				}else{
						print(text);
				}
		}
		private bool ContainsWantDownloadTheme(int item)
		{
				return wantDownloadThemeList.Contains(item);
		}
		/// <summary>
		/// txThemeTitle holds themeTitleSize + 1 entries, so numbers 0 to 7 index directly. Larger
		/// numbers fall back to entry 0.
		/// </summary>
		private Texture GetThemeTitle(int theme)
		{
				if(theme <= themeTitleSize)
				{
						return txThemeTitle[theme];
				}
				return txThemeTitle[0];
		}
		/// <summary>
		/// Centres total dots 40 units apart. With 3 dots, startArrowX is -40, giving dots at -40,
		/// 0 and 40. currPage is 1-based and chooses the highlighted texture.
		/// </summary>
		private void DrawPagePoint(int total, int currPage)
		{
				int w = 40;
				int startArrowX = -(total - 1) * w / 2;
				for(int dx = 0; dx < total; dx++ )
				{
						Texture tx = txThemePage[0];
						if(currPage == dx + 1) tx = txThemePage[1];
						NGG.DrawTexture(NGGUI.LAYOUT.LayoutCT, new Rect(startArrowX + w * dx, 728f, 12f, 12f), tx, ratioH);
				}
		}

		/// <summary>
		/// Values outside 0 to 10 are logged and return null.
		/// </summary>
		private Texture GetStageLapTimeTexture(int t)
		{
				Texture tx = null;
				if(0 <= t && t <= 10){
						tx = txStageLapTimeNumber[t];
				}else
				{
						Debug.Log("t = " + t);
				}
				return tx;
		}
		/// <summary>
		/// Numbers outside 1 to themeSize are logged and map to 0. Valid numbers map to themeNumber
		/// - 2, so theme 2 gives 0.
		/// </summary>
		private int Theme2IAPIndex(int themeNumber)
		{
				if(themeNumber <= 0 || themeSize < themeNumber)
				{
						Debug.LogError("Theme2IAPIndex : Not valid value. themeNumber = " + themeNumber);
						return 0;
				}
				return themeNumber - 2;
		}
		/// <summary>
		/// Rebuilds the lap time and award arrays for a theme from GameController. Global stage
		/// numbers start at (theme - 1) * 5 + 1, so theme 2 covers 6 to 10.
		/// </summary>
		private void SelectedTheme(int theme)
		{
				GameController gc = GameObject.Find ("GameController").GetComponent<GameController>();
				int[] l = new int[gc.GetMaxStage(theme)];
				int[] a = new int[gc.GetMaxStage(theme)];
				for (int i = 0; i < gc.GetMaxStage(theme); i++)
				{
						int num = (theme - 1) * MaxStageInTheme + i + 1;
						l[i] = gc.GetLapTime(num);
						a[i] = gc.GetAward(num);
				}
				SetData(l, a);
		}
		/// <summary>
		/// Queue handler for StartThemeListDownload. On success it copies the config value for
		/// "Theme" + number into PlayerPrefs. It then drops the theme from the queue and either
		/// starts the next download or finishes. A non-numeric config value makes int.Parse throw
		/// before the removal happens.
		/// </summary>
		private void DownloadedTheme (string error)
		{
				string key = "Theme" + downloadTheme;
				string description = gui.GetConfigData(key);
				if(description != null && string.IsNullOrEmpty(error))
				{
						int i = int.Parse(description);
						PlayerPrefs.SetInt(key, i);
				}
				print("DownloadedTheme : " + error);
				print("showThemeAfterDownload : " + showThemeAfterDownload);
				wantDownloadThemeList.Remove(downloadTheme);
				if(0 < wantDownloadThemeList.Count)
				{
						StartThemeListDownload();
				}else{
						gui.EndedDownload();
						CheckExist();
						if(showThemeAfterDownload)
								gui.SetMode(MainGUI.GUIMode.THEME);
				}
		}
		/// <summary>
		/// Persists the purchase flag and mirrors it in memory. themeNumber must be 1 to themeSize.
		/// </summary>
		private void SetPurchaseTheme(int themeNumber)
		{
				PlayerPrefs.SetInt("PurchaseTheme" + themeNumber, 1);
				purchaseThemes[themeNumber - 1] = true;
		}
		/// <summary>
		/// Only checks that the number is in range: it returns true for 1 through existTheme.Length
		/// + 1 and never reads the array's entries.
		/// </summary>
		private bool ExistTheme(int themeNumber)
		{
				if(themeNumber - 1  < 0 || existTheme.Length < themeNumber - 1)
				{
						Debug.LogError("ExistTheme : Not valied value. themeNumber = " + themeNumber);
						return false;
				}
				return true;
		}
    private int GetStageNumber(int theme, int stage)
    {
      return (theme - 1) * MaxStageInTheme + stage;
    }
		/// <summary>
		/// Reallocates existTheme and asks the bundle manager about each theme's file name plus
		/// ".unity3d".
		/// </summary>
		private void CheckExist()
		{
				existTheme = new bool[themeSize];
				for(int i = 0; i < themeSize; ++i)
				{
						string file = GetThemeName(i + 1);
						existTheme[i] = abm.ExistFile (file + ".unity3d");
				}
				checkExist = true;
		}
		/// <summary>
		/// Returns true for every theme, so ShowTheme never routes to the purchase page.
		/// </summary>
		private bool IsPurchaseTheme(int themeNumber)
		{
				return true;
        }
		/// <summary>
		/// Order matters here. gui and abm must be fetched first, themeSize must be set before the
		/// per-theme arrays are sized, and SelectedTheme must fill arrLapTime before ShowStage can
		/// run.
		/// </summary>
		private void Start()
		{
				gui = this.GetComponent(typeof(MainGUI)) as MainGUI;
				abm = this.GetComponent(typeof(AssetBundleManager)) as AssetBundleManager;

				GameController gc = GetComponent<GameController>();
				themeSize = gc.GetMaxStage() / MaxStageInTheme;
				themeTitleSize = 7;

				clearStage = PlayerPrefs.GetInt("ClearStage");

				purchaseThemes = new bool[themeSize];
				purchaseThemes[0] = true;

				// Scales 800-high layout units to the real screen. A 1080-pixel screen gives 1.35.
				ratioH = Screen.height / 800f;
				txMainBg = (Texture2D)Resources.Load("mainBg", typeof(Texture2D));
				txMainURL = (Texture2D)Resources.Load("mainURL", typeof(Texture2D));
				txMainButtonBG = (Texture2D)Resources.Load("mainButtonBG", typeof(Texture2D));
				txButtonOption = (Texture2D)Resources.Load("buttonOption", typeof(Texture2D));
				txButtonOrigin = (Texture2D)Resources.Load("buttonOriginal", typeof(Texture2D));
				txButtonEspresso = (Texture2D)Resources.Load("Main/bttn_garage_001", typeof(Texture2D));
				txCreditBG = (Texture2D)Resources.Load("CreditBG", typeof(Texture2D));
				txCreditButton = (Texture2D)Resources.Load("creditButton", typeof(Texture2D));
				txFacebook = (Texture2D)Resources.Load("facebook", typeof(Texture2D));
				txBack = (Texture2D)Resources.Load("back", typeof(Texture2D));
				txDownloadConfirmBG = (Texture2D)Resources.Load("DownloadConfirmBG", typeof(Texture2D));
				txButtonOK = (Texture2D)Resources.Load("ButtonOK", typeof(Texture2D));
				txButtonCancel = (Texture2D)Resources.Load("ButtonCancel", typeof(Texture2D));
				txDownloadBG = (Texture2D)Resources.Load("DownloadPopup", typeof(Texture2D));
				txDownloadBar = (Texture2D)Resources.Load("DownloadBar", typeof(Texture2D));
				txButtonPurchase = (Texture2D)Resources.Load("buttonPurchase", typeof(Texture2D));
				txPurchaseBtPlay = (Texture2D)Resources.Load("PurchaseBtPlay", typeof(Texture2D));
				txPurchaseBest = (Texture2D)Resources.Load("PurchaseBest", typeof(Texture2D));
				txStageLapTimeText = (Texture2D)Resources.Load("StageLapTimeText", typeof(Texture2D));
				txStageCommingSoon = (Texture2D)Resources.Load("stage-comingsoon-new", typeof(Texture2D));
				txStageCommingSoonDate = (Texture2D)Resources.Load("stage-612open", typeof(Texture2D));
				txTimeColon = (Texture2D)Resources.Load("StageLapTimeCol", typeof(Texture2D));

				txThemeBG = (Texture2D)Resources.Load("Theme/newtheme_back_001", typeof(Texture2D));
				txThemeIconLock = (Texture2D)Resources.Load("Theme/black_layer_001", typeof(Texture2D));
				txThemeIconBuy = (Texture2D)Resources.Load("Theme/bttn_open_x5_001", typeof(Texture2D));
				txThemeIconBuy10 = (Texture2D)Resources.Load("Theme/bttn_open_x10_001", typeof(Texture2D));
				txThemeCommingSoon = (Texture2D)Resources.Load("ThemeCommingSoon", typeof(Texture2D));
				txThemeUpdateDate = (Texture2D)Resources.Load("ThemeUpdateDate_a", typeof(Texture2D));
				
				txPrevious = (Texture2D)Resources.Load("Stage/bttn_before_001", typeof(Texture2D));
				txNext = (Texture2D)Resources.Load("Stage/bttn_next_001", typeof(Texture2D));
				
				txStageBG = (Texture2D)Resources.Load("Stage/stage_new_background_002", typeof(Texture2D));
				txStageTitle = (Texture2D)Resources.Load("Stage/title_stage_001", typeof(Texture2D));
				txStageLoad = (Texture2D)Resources.Load("Stage/roadline_001", typeof(Texture2D));
				
				
				txTrophyBG = (Texture2D)Resources.Load("Coin/total_trophy_bar_001", typeof(Texture2D));
				txGarage = (Texture2D)Resources.Load("Theme/bttn_garage_001", typeof(Texture2D));
				txCoinBG = (Texture2D)Resources.Load("Coin/total_coinstar_bar_001", typeof(Texture2D));
				txTotalTrophy = (Texture2D)Resources.Load("Coin/total_trophy_001", typeof(Texture2D));
				txTotalCoin = (Texture2D)Resources.Load("Coin/totalcoin_001", typeof(Texture2D));
				txTotalStar = (Texture2D)Resources.Load("Coin/totalstar_001", typeof(Texture2D));

				txLapTimeBG = (Texture2D)Resources.Load("Stage/laptime_bar_001", typeof(Texture2D));
				txStageIcon = (Texture2D)Resources.Load("Stage/stage_pann_001", typeof(Texture2D));
				txStageCoinBG = (Texture2D)Resources.Load("Stage/StarCoin_bar_001", typeof(Texture2D));
				txStageLock = (Texture2D)Resources.Load("Stage/lock_001", typeof(Texture2D));


				print("themeSize = " + themeSize);
				txStageName = new Texture[themeSize];
				gui.LoadTextures(txStageName, themeSize, "Stage/stage_name_00");

				txStageLapTimeNumber = new Texture[10];
				gui.LoadTextures(txStageLapTimeNumber, 10, "StageLapTimeNumber");
				txCoins = new Texture[2];
				gui.LoadTextures(txCoins, 2, "Stage/coin_");
				txStars = new Texture[2];
				gui.LoadTextures(txStars, 2, "Stage/star_");
				txAward = new Texture[4];
				gui.LoadTextures(txAward, 4, "Stage/trophy_0");
				txStageNum = new Texture[11];
				gui.LoadTextures(txStageNum, 11, "");
				txStageMode = new Texture[2];
				gui.LoadTextures(txStageMode, 2, "stagemode");
				txTimeNumber = new Texture[10];
				gui.LoadTextures(txTimeNumber, 10, "num");

				// The icon and purchase background arrays hold one extra slot, so a 1-based theme
				// number can be used directly as an index.
				txTheme = new Texture[themeSize + 1];
				gui.LoadTextures(txTheme, themeSize + 1, "Theme/ThemeIcon");
				txPurchaseBG = new Texture[themeSize + 1];
				gui.LoadTextures(txPurchaseBG, themeSize + 1, "PurchaseBG");

				txThemeTitle = new Texture[themeTitleSize + 1];
				gui.LoadTextures(txThemeTitle, themeTitleSize + 1, "Theme/ThemeTitle0");
				txThemePage = new Texture[2];
				gui.LoadTextures(txThemePage, 2, "ThemePage");

				Rect bttnRect = NGG.Layout(NGGUI.LAYOUT.LayoutCT, NGG.RectByScale(0f, 480f, 208f, 226f, ratioH));
				// The bttnRect here matches the invisible start button drawn in ShowMainMenu.
				sbStart = new Sprite("Start/bttn-startN_{0:00000}", 44, bttnRect, 30f);
				sbStart.Show(true);

				// PlayerPrefs returns 0 when the key is missing, so buyTheme is at least 2.
				buyTheme = Mathf.Max(2, PlayerPrefs.GetInt("BuyTheme"));
				SelectedTheme(selectedTheme);
				if(!checkExist)
						CheckExist();

				totalTrophy = gc.GetTotalTrophy();
				print("totalTrophy " + totalTrophy);
				totalCoin = Game.CoinManager.coin;
				totalStar = Game.StarManager.star;
		}
		/// <summary>
		/// Maps the 1-based theme number through a fixed 7-entry table to an icon index.
		/// themeNumber must be 1 to 7, or the table lookup throws. Locked themes get icon 0.
		/// </summary>
		private Texture GetThemeImage(int themeNumber, bool unlock)
		{
				int[] selectedIcon = {2, 1, 3, 2, 1, 2, 4};
				int index = selectedIcon[themeNumber - 1];
				if(index < 0 || txTheme.Length <= index)
				{
						Debug.LogError("Not valid value. index = " + index + " (0-" + (txTheme.Length - 1) + ")");
						return null;
				}
				if(unlock)
						return txTheme[index];
				else
						return txTheme[0];
		}

		private void Update()
		{
				float carRate = 40f;
				carPosX += Time.deltaTime * carRate;
				if(1280 < carPosX) carPosX = -50;
				creditTime += Time.deltaTime;
				// Wraps creditTime into the range 0 to 2 * delay while keeping the overshoot, so
				// 2.1 becomes 0.1.
				if(delay * 2 < creditTime) creditTime -= delay * 2;
				
				// Advances the start button's animation frames by the elapsed time.
				sbStart.Update(Time.deltaTime);
		}
}
