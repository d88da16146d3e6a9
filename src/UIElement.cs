/*
 * Shows one on-screen interface element whose type picks both its per-frame animation and its
 * drawing routine. A Create overload stores the position, type, owner and text. It then calls
 * Initialize, which resets all fade and animation state and applies the type's fade speed and
 * starting values. Update runs once per frame: it moves alpha toward 1 or 0 at fade_speed, then
 * runs the type's animation step. When a dying element reaches zero alpha, Update clears alive and
 * decrements num_elements on the owner's ui_manager entry. Draw hands off to a per-type routine
 * that builds text and scaled textures through the shared sprite_batch on global, using the box,
 * circle, line and outlined-string helpers at the end.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Vectorius {
	public class UIElement {
		/// <summary>
		/// Shared game state that supplies fonts, textures, texture centres, colours, random
		/// helpers and the player, enemy, item, particle and UI managers read by Update and the
		/// draw routines.
		/// </summary>
		private Global global;

		public int element_num;
		/// <summary>
		/// Selects the branch taken in Initialize, Update and Draw, so a type with no case in one
		/// of them simply gets the defaults or draws nothing there.
		/// </summary>
		public UIElementType type;
		/// <summary>
		/// Set by Initialize and cleared by Update once a FadeAndDie fade reaches zero alpha; the
		/// alive check in that branch makes the owner's element count drop only once per death.
		/// </summary>
		public bool alive;
		/// <summary>
		/// Cleared at Initialize for the wave title and weapon list; Reset and ActivateWeaponList
		/// set it again. Update and Draw in this class do not test it.
		/// </summary>
		public bool active;
		public bool visible;
		/// <summary>
		/// Only read by DrawMenuSelection, where false swaps the selection-tinted text colour for a
		/// fixed blue mix.
		/// </summary>
		public bool unlock;
		/// <summary>
		/// Centre point for most draw routines; the power meter and border use fixed screen
		/// coordinates instead, and the player indicator and weapon list draw around the player's
		/// position.
		/// </summary>
		public Vector2 position;
		public float rotation;
		/// <summary>
		/// Kept in 0..1 by the clamped fade in Update and multiplied into every colour's A channel,
		/// often squared or cubed so outlines fade faster than fills.
		/// </summary>
		public float alpha;
		/// <summary>
		/// Index into player_manager.player; in DrawPlayerIndicator the value 1 also mirrors the
		/// direction of both arcs.
		/// </summary>
		public int player_index;
		/// <summary>
		/// Index into global.ui_manager whose num_elements is decremented when this element dies.
		/// </summary>
		public int owner;
		public bool fade_in;
		/// <summary>
		/// When set and alpha reaches zero, Update marks the element dead instead of leaving it
		/// invisible.
		/// </summary>
		public bool fade_die;
		/// <summary>
		/// One-shot flag for the encouragement type so its shake and particle burst fire once per
		/// life.
		/// </summary>
		public bool done_fading;
		/// <summary>
		/// Alpha changes by fade_speed / 60 per Update, so 1 takes 60 updates for a full fade, 4
		/// takes 15 and 8 takes about 8.
		/// </summary>
		public float fade_speed;
		/// <summary>
		/// Meaning depends on type: a countdown or count-up timer, a scale factor, the boss health
		/// fraction, the power-meter fill, or the menu selection amount.
		/// </summary>
		public float anim_state;
		/// <summary>
		/// Usually a phase in 0..2π for sine pulses; for UI_BASE_BOX1 it is instead a signed
		/// rotation added each Update.
		/// </summary>
		public float anim_state2;
		/// <summary>
		/// Meaning depends on type: half-height of the horizontal backdrop, sprite scale of
		/// UI_BASE_BOX1, or the growing flash ring of a menu item after SelectionFlash.
		/// </summary>
		public float height;
		/// <summary>
		/// Main text; DrawWaveDisplay overwrites it on every draw, and the growing and finished
		/// titles also use the second to fourth strings.
		/// </summary>
		public string display_string;
		public string display_string2;
		public string display_string3;
		public string display_string4;
		/// <summary>
		/// Tells DrawMenuSelection to lay display_string and display_string2 out as left and right
		/// columns instead of one centred label.
		/// </summary>
		public bool double_strings;
		/// <summary>
		/// Drives the menu highlight: while true anim_state ramps toward 1, otherwise it decays
		/// toward 0.
		/// </summary>
		public bool selected;
		public bool enabled;

		/// <summary>
		/// Indexed by global.difficulty in DrawWaveDisplay, so difficulty must stay within 0..6.
		/// </summary>
		public String [] difficulty_string = { "RELAXED", "MODERATE", "NORMAL", "HARD", "EXPERT", "LIGHTNING", "ARMORED" };

		/// <summary>
		/// Number of dots in the charge arc drawn by DrawPlayerIndicator; it also sets the arc's
		/// angular step.
		/// </summary>
		static int num_charge_lines = 50;
		/// <summary>
		/// Horizontal spacing between weapon icons at full fade-in; DrawWeaponList scales it by an
		/// easing factor between 0.5 and 1.
		/// </summary>
		private float x_offset = 55;

		// BOSS METER SIZE
		private float boss_meter_width = 300f;
		private float boss_meter_height = 10f;

		/// <summary>
		/// The element starts dead; nothing is shown or counted until a Create overload runs
		/// Initialize.
		/// </summary>
		public UIElement(Global g) {
			global = g;
			alive = false;
		}

		/// <summary>
		/// Leaves display_string2 and double_strings untouched, so they keep whatever an earlier
		/// Create on this object set.
		/// </summary>
		public void Create(Vector2 pos, int e_num, UIElementType ut, int o) {
			position = pos;
			type = ut;
			element_num = e_num;
			display_string = "";
			owner = o;
			Initialize();
		}
		
		/// <summary>
		/// Single-label form; forces double_strings off so a reused menu item draws one centred
		/// label.
		/// </summary>
		public void Create(Vector2 pos, int e_num, UIElementType ut, string ds, int o) {
			position = pos;
			type = ut;
			element_num = e_num;
			display_string = ds;
			double_strings = false;
			owner = o;
			Initialize();
		}

		/// <summary>
		/// Two-label form; double_strings makes DrawMenuSelection place the labels in two columns
		/// 560 apart.
		/// </summary>
		public void Create(Vector2 pos, int e_num, UIElementType ut, string ds1, string ds2, int o) {
			position = pos;
			type = ut;
			element_num = e_num;
			display_string = ds1;
			display_string2 = ds2;
			double_strings = true;
			owner = o;
			Initialize();
		}

		/// <summary>
		/// Resets every fade and animation field, then applies per-type starting values. Types
		/// without a case keep fade_speed 1 and zeroed animation state. Initialize also clears
		/// selected and sets alpha to 0, so every Create starts with a fade-in.
		/// </summary>
		public void Initialize() {
			alive = true;
			active = true;
			visible = true;
			unlock = true;
			selected = false;
			alpha = 0;
			fade_in = true;
			fade_die = false;
			done_fading = false;
			fade_speed = 1f;
			anim_state = 0;
			anim_state2 = 0;
			rotation = 0;
			height = 0;
			player_index = 0;

			switch(type) {
				case UIElementType.UI_WAVE_TITLE:
					fade_speed = 1f;
					// Starts inactive even though it fades in at once; its own Update timer later
					// fades it out.
					active = false;
					break;
				case UIElementType.UI_WEAPON_LIST:
					fade_speed = 2f;
					active = false;
					break;
				case UIElementType.UI_MAIN_LOGO:
					fade_speed = 1f;
					break;
				case UIElementType.UI_MAIN_TITLE:
					fade_speed = 2f;
					break;
				case UIElementType.UI_JOYJOY_TITLE:
					fade_speed = 1.5f;
					break;
				case UIElementType.UI_ENCOURAGEMENT:
					fade_speed = 1f;
					break;
				case UIElementType.UI_RESPAWN:
					fade_speed = 2f;
					break;
				case UIElementType.UI_PRESS_START:
					fade_speed = 4f;
					break;
				case UIElementType.UI_MENU_GAME:
					fade_speed = 4f;
					break;
				case UIElementType.UI_MENU_DOUBLE:
					fade_speed = 8f;
					break;
				case UIElementType.UI_PLAYER_INDICATOR:
					fade_speed = 4f;
					break;
				case UIElementType.UI_HORIZONTAL_BACKDROP:
					fade_speed = 4f;
					// Backdrop half-height; the draw routine places its edge lines at ±57 and its
					// label bars at ±80 from the centre.
					height = 60;
					break;
				case UIElementType.UI_EXPLANATION_BOX:
					fade_speed = 4f;
					break;
				case UIElementType.UI_TUTORIAL_BOX:
					fade_speed = 2f;
					break;
				case UIElementType.UI_STATS_DISPLAY:
					fade_speed = 4f;
					break;
				case UIElementType.UI_GROWING_TITLE:
					fade_speed = 1f;
					break;
				case UIElementType.UI_GROWING_WARNING:
					fade_speed = 1f;
					break;
				case UIElementType.UI_FINISHED_TITLE:
					fade_speed = 1f;
					break;
				// Random scale 0.5 to 2, random starting angle, and a spin of 0.002 to 0.003
				// radians per Update in a random direction.
				case UIElementType.UI_BASE_BOX1:
					fade_speed = 0.5f;
					height = global.RandomRange(0.5f, 2f);
					// Lifetime counter that Update lowers by 1/60; 4 to 8 means 240 to 480 updates
					// before the fade-out starts.
					anim_state = global.RandomRange(4f, 8f);
					rotation = global.RandomRange(0f, MathHelper.TwoPi);
					if(global.RandomBool()) anim_state2 = global.RandomRange(0.002f, 0.003f);
					else anim_state2 = global.RandomRange(-0.003f, -0.002f);
					break;
				case UIElementType.UI_ENEMY_SCORE:
					fade_speed = 2f;
					break;
				case UIElementType.UI_POWER_METER:
					fade_speed = 2f;
					break;
				case UIElementType.UI_BOSS_METER:
					fade_speed = 1f;
					break;
				case UIElementType.UI_CHALLENGE_TIMER:
					fade_speed = 2f;
					// Countdown start that Update lowers by 1/60 each frame and DrawChallengeTimer
					// formats with FloatToStringTime.
					anim_state = 241f;
					break;
				case UIElementType.UI_ROUND_BONUS:
					fade_speed = 2f;
					break;
			}
		}

		/// <summary>
		/// Initialize switches some types, such as the wave title and weapon list, to inactive;
		/// setting active afterwards makes a reset element active whatever its type.
		/// </summary>
		public void Reset() {
			Initialize();
			active = true;
		}

		// code that must run every frame goes here
		public void Update() {			
			// Example: fade_speed 2 adds 0.0333 per call, so alpha climbs from 0 to 1 in 30
			// updates; Math.Min stops it from overshooting 1.
			if(fade_in) {
				if(alpha < 1f)
					alpha = Math.Min(1f, alpha + fade_speed * 0.01666667f);
			}
			else {
				// The fade-out clamps at 0, and only the following update, with alpha already 0,
				// performs the death step.
				if(alpha > 0f)
					alpha = Math.Max(0f, alpha - fade_speed * 0.01666667f);
				else if(fade_die && alive) {
					alive = false;
					global.ui_manager[owner].num_elements--;
				}
			}

			switch(type) {
				case UIElementType.UI_WAVE_TITLE:
					// Counts up 1/60 per update and begins the fade-out after 3 units, about 180
					// updates; the same counter grows the circles in DrawWaveTitle.
					anim_state += 0.01666667f;
					if(anim_state > 3f) fade_in = false;
					break;
				case UIElementType.UI_WEAPON_LIST:
					anim_state += 0.01666667f;
					// Shows the list for 2 units after ActivateWeaponList before fading it out.
					if(anim_state > 2f) fade_in = false;
					// Alpha is clamped at 0 by the fade above, so the list goes inactive once it
					// reaches 0.
					if(alpha <= 0f) active = false;
					break;
				case UIElementType.UI_MAIN_LOGO:
					// Adds 1/2000 per update with no upper bound; DrawMainLogo uses 1.04 minus
					// this as its scale, so the logo shrinks slowly for as long as it lives.
					anim_state += 0.01666667f / 33.3333333f;
					break;
				case UIElementType.UI_JOYJOY_TITLE:
					// Derived from alpha instead of time: 3(1 − alpha)², so 3 at alpha 0, 0.75 at
					// alpha 0.5 and 0 at full alpha; the title therefore shrinks onto its final
					// size as it fades in.
					anim_state = 3 * (1 - alpha) * (1 - alpha);
					anim_state2 = (anim_state2 + 0.05f) % MathHelper.TwoPi;
					break;
				case UIElementType.UI_ENCOURAGEMENT:
					// While fading in, the scale factor 4(1 − alpha²) falls from 4 to 0. The
					// background flash rises by at least 0.01 per update and never below alpha².
					if(!fade_die && alpha < 1f) {
						anim_state = 4 * (1 - alpha * alpha);
						global.bg_fill_flash = Math.Max(global.bg_fill_flash + 0.01f, alpha * alpha);
					}
					else if(!fade_die && !done_fading) {
						global.player_manager.AllShake(VibrationType.VT_WAVE_END, 1f);
						global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, 5, 0.05f, 0.1f, 0.06f, 0.11f, 4f, 5.5f, global.C_blue1, global.C_white, 2.5f, 3f);
						done_fading = true;
					}
					break;
				case UIElementType.UI_PRESS_START:
					// anim_state swings 0..1 with a period of about 63 updates and drives the
					// colour blend in DrawPressStart.
					anim_state2 = (anim_state2 + 0.1f) % MathHelper.TwoPi;
					anim_state = 0.5f + (float) Math.Sin(anim_state2) * 0.5f;					
					break;
				case UIElementType.UI_HORIZONTAL_BACKDROP:
					// Eases toward 1 by a fifth of the remaining gap per update, only while fading
					// in: 0.2, 0.36, 0.488 and so on. It does not shrink during a fade-out.
					if(alpha < 1f && !fade_die) anim_state += 0.2f * (1 - anim_state);
					break;
				case UIElementType.UI_MENU_DOUBLE:
				case UIElementType.UI_MENU_GAME:
					// Ramps up in 6 updates when selected and back down in 12 when not, so the
					// highlight appears faster than it fades.
					if(selected) {
						anim_state = Math.Min(1f, anim_state + 0.1666666f);
					}
					else {
						anim_state = Math.Max(0f, anim_state - 0.08333333f);
					}
					anim_state2 = (anim_state2 + 0.1f) % MathHelper.TwoPi;
					// Zero stays zero; SelectionFlash sets 0.1, which passes the 0.01 threshold,
					// and the flash ring then grows by 0.1 per update until Initialize resets it.
					if(height > 0.01f) height += 0.1f;
					break;
				case UIElementType.UI_BASE_BOX1:
					// Counts the random lifetime down and starts the death fade once it passes
					// zero; the sprite keeps spinning while it fades.
					anim_state -= 0.01666667f;
					if(anim_state < 0f) FadeAndDie();
					rotation += anim_state2;
					break;
				case UIElementType.UI_ENEMY_SCORE:
					// Grows by 0.005 per update and starts dying as soon as it is fully faded in,
					// so the score pops up, swells and fades in one pass.
					anim_state += 0.005f;
					if(alpha >= 1f) FadeAndDie();
					break;
				case UIElementType.UI_PLAYER_INDICATOR:
					anim_state = (anim_state + 0.125f) % MathHelper.TwoPi;
					break;
				case UIElementType.UI_POWER_METER:
					anim_state2 = (anim_state2 + 0.1f) % MathHelper.TwoPi;
					// Below 1 the fill follows star_bonus, capped at 1. At 1 it holds until
					// star_bonus drops below 1, then rises 1/30 per update. After about 30 updates
					// it passes 2 and snaps back to star_bonus. DrawPowerMeter shows the 1..2
					// range as a fading burst.
					if(anim_state < 1f) {
						anim_state = Math.Min(1f, global.star_bonus);
					}
					else if(global.star_bonus < 1f) {
						anim_state += 0.033333335f;
						if(anim_state > 2f) {
							anim_state = global.star_bonus;
						}
					}
					break;
				case UIElementType.UI_BOSS_METER:
					anim_state2 = (anim_state2 + 0.1f) % MathHelper.TwoPi;
					// The boss health value becomes the width multiplier of the red bar in
					// DrawBossMeter.
					anim_state = global.enemy_manager.GetBossHealth();
					break;
				case UIElementType.UI_CHALLENGE_TIMER:
					// Counts down 1/60 per update with no clamp; once below 30 the pulse phase
					// runs, and the timer text starts to throb.
					anim_state -= 0.01666667f;
					if(anim_state < 30f) anim_state2 = (anim_state2 + 0.1f) % MathHelper.TwoPi;
					break;
				case UIElementType.UI_ROUND_BONUS:
					// Rises from 0 to 1 over 60 updates; DrawRoundBonus turns it into a scale of 2
					// − anim_state³.
					if(anim_state < 1f) anim_state = Math.Min(1f, anim_state + 0.01666667f);
					break;
				case UIElementType.UI_TUTORIAL_BOX:
					anim_state += 0.01666667f;
					// Tutorial text stays for 9 units, about 540 updates, before fading out.
					if(anim_state > 9f) FadeAndDie();
					break;
				case UIElementType.UI_GROWING_TITLE:
					// Because anim_state is never negative, the step is (2.25 − anim_state) / 60.
					// It is 0.0375 at 0 and 0.0208 at 1, an ease-out toward 2.25, and the element
					// dies once it passes 2.
					anim_state += 0.01666667f * Math.Min(2.25f, 2.25f - anim_state);
					if(anim_state > 2f) FadeAndDie();
					break;
				case UIElementType.UI_GROWING_WARNING:
					// Same ease-out toward 4.25; the death threshold of 4.20 is reached while the
					// step is already small, so the warning lingers at near full size.
					anim_state += 0.01666667f * Math.Min(4.25f, 4.25f - anim_state);
					if(anim_state > 4.20f) FadeAndDie();
					break;
				case UIElementType.UI_FINISHED_TITLE:
					// Same curve as the growing title but it dies only past 2.2, so it holds near
					// full size longer.
					anim_state += 0.01666667f * Math.Min(2.25f, 2.25f - anim_state);
					if(anim_state > 2.2f) FadeAndDie();
					break;
			}
		}
		
		/// <summary>
		/// Spawns the ring burst at the element and sets height to 0.1 so the menu Update starts
		/// growing the flash ring that DrawMenuSelection draws.
		/// </summary>
		public void SelectionFlash() {
			global.particle_manager[(int)ParticleType.PT_RING_FG].CreateParticles(position, 5, 0.05f, 0.1f, 0.05f, 0.1f, 5f, 6.5f, global.C_blue1, global.C_white, 2.5f, 3f);
			height = 0.1f;
		}
		
		public void SelectionPulse(bool pulse) {
		}

		/// <summary>
		/// Restarts the 2-unit display timer and the fade-in; alpha is not reset, so retriggering
		/// during a fade-out resumes from the current alpha.
		/// </summary>
		public void ActivateWeaponList() {
			active = true;
			anim_state = 0;
			fade_in = true;
		}

		/// <summary>
		/// Only reverses the fade direction; the element stays alive and drawn until Update takes
		/// alpha to zero and removes it.
		/// </summary>
		public void FadeAndDie() {
			fade_die = true;
			fade_in = false;
		}

		// code related to the drawing of actual textures or font goes here
		public void Draw() {
			// visible gates all drawing but not Update, so a hidden element keeps animating and
			// can still die.
			if(visible) {
				switch(type) {
					case UIElementType.UI_GAME_BORDER:
						DrawBorder();
						break;					
					case UIElementType.UI_SCORE_DISPLAY:
						DrawScoreDisplay();
						break;
					case UIElementType.UI_WAVE_DISPLAY:
						DrawWaveDisplay();
						break;
					case UIElementType.UI_STATS_DISPLAY:
						DrawStatsDisplay();
						break;
					case UIElementType.UI_WAVE_TITLE:
						DrawWaveTitle();
						break;
					case UIElementType.UI_WEAPON_LIST:
						DrawWeaponList();
						break;
					case UIElementType.UI_MAIN_LOGO:
						DrawMainLogo();
						break;
					case UIElementType.UI_MAIN_TITLE:
						DrawMainTitle();
						break;
					case UIElementType.UI_JOYJOY_TITLE:
						DrawJoyJoyTitle();
						break;
					case UIElementType.UI_ENCOURAGEMENT:
						DrawEncouragement();
						break;
					case UIElementType.UI_RESPAWN:
						DrawRespawn();
						break;
					case UIElementType.UI_PRESS_START:
						DrawPressStart();
						break;
					case UIElementType.UI_MENU_GAME:
					case UIElementType.UI_MENU_DOUBLE:
						DrawMenuSelection();
						break;
					case UIElementType.UI_PLAYER_INDICATOR:
						DrawPlayerIndicator();
						break;
					case UIElementType.UI_HORIZONTAL_BACKDROP:
						DrawHorizontalBackdrop();
						break;
					case UIElementType.UI_EXPLANATION_BOX:
						DrawExplanationBox();
						break;
					case UIElementType.UI_TUTORIAL_BOX:
						DrawTutorialBox();
						break;
					case UIElementType.UI_GROWING_TITLE:
					case UIElementType.UI_GROWING_WARNING:
						DrawGrowingTitle();
						break;
					case UIElementType.UI_FINISHED_TITLE:
						DrawFinishedTitle();
						break;
					case UIElementType.UI_BASE_BOX1:
						DrawBaseBox1();
						break;
					case UIElementType.UI_ENEMY_SCORE:
						DrawEnemyScore();
						break;
					case UIElementType.UI_POWER_METER:
						DrawPowerMeter();
						break;
					case UIElementType.UI_BOSS_METER:
						DrawBossMeter();
						break;
					case UIElementType.UI_CHALLENGE_TIMER:
						DrawChallengeTimer();
						break;
					case UIElementType.UI_ROUND_BONUS:
						DrawRoundBonus();
						break;
				}
			}			
		}

		/// <summary>
		/// Trace: anim_state 0 gives scale 2, so the labels sit 1000 px either side of position; at
		/// 1 the scale is 1 and they close to 500 px. Origin X 0 anchors display_string at its left
		/// edge, and both strings are centred vertically.
		/// </summary>
		public void DrawRoundBonus() {
			float scale = 2 - anim_state * anim_state * anim_state;
			Color c;
			Vector2 origin = global.large_font.MeasureString(display_string) / 2;
			origin.X = 0f;
			c = global.C_white;
			c.A = (byte) (255 * alpha);
			Color c2 = global.C_blue2;
			c2.A = (byte) (255 * alpha);

			DrawStringLargeShadow(display_string, position - Vector2.UnitX * 500 * scale, scale, origin, 1.5f, c, c2);

			// Using the full measured width as origin X right-aligns display_string2, so it ends
			// at the anchor point and mirrors the first label.
			origin = global.large_font.MeasureString(display_string2);
			origin.Y /= 2f;
			c2 = global.C_bg_fill;
			c2.A = c.A;

			DrawStringLargeShadow(display_string2, position + Vector2.UnitX * 500 * scale, scale, origin, 1.5f, c, c2);
		}

		public void DrawChallengeTimer() {
			// Reformats the remaining time on every draw; the scale pulse of ±5% only moves once
			// Update starts advancing anim_state2 below 30.
			string s = global.FloatToStringTime(anim_state);
			Vector2 origin = global.large_font.MeasureString(s) / 2;
			Color c;
			c = global.C_white;
			c.A = (byte) (255 * alpha);
			Color c2 = Color.Lerp(global.C_blue1, global.C_white, 0.3f);
			// The outline alpha is cubed: at alpha 0.5 the fill gets A 127 and the outline about
			// 31, so the outline vanishes first during a fade.
			c2.A = (byte) (255 * alpha * alpha * alpha);

			DrawStringLargeOutline(s, position, 1f + (float) Math.Sin(anim_state2) * 0.05f, origin, 2f, c, c2);
		}

		/// <summary>
		/// Draws a white frame, a blue backing and the red fill. All three are centred on position,
		/// so as health falls the fill shrinks toward the centre from both ends.
		/// </summary>
		public void DrawBossMeter() {
			Color c = global.C_white;
			c.A = (byte) (255 * alpha);
			Color c2 = global.C_blue2;
			c2.A = (byte) (255 * alpha);

			DrawBoxGradientLeftRight(c, position, boss_meter_width + 20f, boss_meter_height);
			DrawBoxGradientLeftRight(c2, position, boss_meter_width, boss_meter_height - 2f);
			// The fill pulses between the two reds, and the label outline below uses the opposite
			// phase, so each is darkest when the other is brightest.
			c = Color.Lerp(global.C_red1, global.C_red2, 0.5f + (float) Math.Sin(anim_state2) * 0.5f);
			c.A = (byte) (255 * alpha);
			DrawBox(c, position, boss_meter_width * anim_state, boss_meter_height - 4f);

			// draw the boss label
			c = global.C_white;
			c.A = (byte) (255 * alpha);
			c2 = Color.Lerp(global.C_red1, global.C_red2, 0.5f - (float) Math.Sin(anim_state2) * 0.5f);
			c2.A = (byte) (255 * alpha * alpha * alpha);
			Vector2 origin = global.game_font.MeasureString("BOSS") / 2;

			DrawStringSmallOutline("BOSS", position + Vector2.UnitY * 4, 1.5f, origin, 1f, c, c2);
		}

		/// <summary>
		/// Anchored at fixed screen point (640, 673), not at position. Track alpha is capped at
		/// 160.
		/// </summary>
		public void DrawPowerMeter() {
			Color c;
			c = global.C_white;
			c.A = (byte) (160 * alpha);
			Color c2 = global.C_blue1;
			c2.A = (byte) (160 * alpha);

			DrawBoxGradientLeftRight(c, Vector2.UnitX * 640 + Vector2.UnitY * 673, 576, 10f);
			DrawBoxGradientLeftRight(c2, Vector2.UnitX * 640 + Vector2.UnitY * 673, 576, 8f);

			c = Color.Lerp(global.C_white, global.C_blue1, 0.5f);
			c2 = global.C_white;

			// While star-powered the fill alpha pulses between 135 and 255 times alpha; otherwise
			// it grows with the fill as 160 × anim_state.
			if(global.star_powered) {
				c.A = (byte) ((195 + Math.Sin(anim_state2) * 60) * alpha);
			}
			else {
				c.A = (byte) (160 * anim_state * alpha);
			}

			// Trace at anim_state 1.5: smaller 1 and larger 0.5, so the bar is full width, its
			// height is 25 × 1.5 = 37.5, and both alphas are halved. At anim_state up to 1, larger
			// stays 1 and only the width follows the fill.
			float smaller = Math.Min(1f, anim_state);
			float larger = Math.Min(1f, 2 - anim_state);

			c2.A = (byte) (127.5f * smaller * alpha * larger);
			c.A = (byte) (larger * c.A);

			DrawBoxGradientUpDown(c, (Vector2.UnitX * 640 + Vector2.UnitY * 673), 576 * smaller, 25f * (2 - larger));

			// Restarts the shared batch with additive blending for the glow layer, then restores
			// Deferred and NonPremultiplied; callers get that batch state back whatever state they
			// began with.
			global.sprite_batch.End();
			global.sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.Additive);

			DrawBoxGradientUpDown(c2, (Vector2.UnitX * 640 + Vector2.UnitY * 673), 576 * smaller, 10f * (2 - larger));

			global.sprite_batch.End();
			global.sprite_batch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

			// if powered, add a little text that says so
			if(global.star_powered) {
				c = global.C_blue1;
				// Text fades as anim_state climbs from 1 to 2; larger caps it at 192 while a burst
				// value is below 1.
				c.A = (byte) (192 * alpha * larger);
				c2.A = c.A;
				Vector2 v = global.game_font.MeasureString("STAR POWER!") / 2;

				// Multiplying the pulse by anim_state makes the label grow with the burst, up to
				// about 2.4 times just before the snap back.
				DrawStringSmallOutline("STAR POWER!", Vector2.UnitX * 640 + Vector2.UnitY * 677, (1.1f + (float) Math.Sin(anim_state2) * 0.1f) * anim_state, v, 1f, c, c2);
			}
		}

		public void DrawEnemyScore() {
			Color c;
			c = global.AdjustBrightness(global.C_bg_fill, 0.8f);
			c.A = (byte) (255 * alpha);
			Color c2 = global.C_white;
			c2.A = c.A;
			Vector2 v = global.game_font.MeasureString(display_string);

			// The size grows with anim_state from Update, centred on the measured text; white fill
			// over a dimmed background-colour shadow.
			DrawStringSmallShadow(display_string, position, 1f + anim_state, v / 2, 1f, c2, c);
		}

		public void DrawBaseBox1() {
			Color c = global.C_white;
			// Alpha tops out at 64, and the sprite is drawn twice as wide as it is tall, both
			// scaled by the random height.
			c.A = (byte) (64 * alpha);
			Vector2 scale = Vector2.Zero;

			scale.X = height * 2;
			scale.Y = height;

			global.sprite_batch.Draw(global.textures[(int)TextureList.CROSSBEAM], position, null, c, rotation, global.texture_centers[(int)TextureList.CROSSBEAM], scale, SpriteEffects.None, 0);
		}

		/// <summary>
		/// With height 60 and anim_state 1 the backdrop's vertical scale is 60 × 2 / 64 = 1.875;
		/// the inner box uses half of that.
		/// </summary>
		public void DrawHorizontalBackdrop() {
			Color c = global.C_bg_fill;
			c.A = (byte) (192 * alpha);
			Vector2 scale = Vector2.One;
			scale.X = 10.5f;
			scale.Y = height * 0.01562500f * 2 * anim_state;			

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX3], position, null, c, 0f, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX3], scale, SpriteEffects.None, 0);

			c = global.AdjustBrightness(global.C_bg_fill, 0.8f);
			c.A = (byte) (128 * alpha);
			scale.Y /= 2;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_BOX], position, null, c, 0f, global.texture_centers[(int)TextureList.UI_BOX], scale, SpriteEffects.None, 0);

			c = global.C_white;
			c.A = (byte) (192 * alpha);
			// Edge lines sit 3 in from each side of the half-height, at ±57 for the default height
			// of 60.
			Vector2 offset = Vector2.UnitY * (height - 3);
			scale.X = 700f;
			scale.Y = 1f;

			DrawBoxGradientLeftRight(c, position + offset, scale.X, scale.Y);
			DrawBoxGradientLeftRight(c, position - offset, scale.X, scale.Y);

			// scale now holds the short bar size and is not changed again, so the lower bar drawn
			// later reuses the same size.
			scale.X = 0.28f;
			scale.Y = 5 * anim_state;
			// The title bar sits 20 above the backdrop edge and its label 4 below the bar;
			// offset.Y is later reused for the bar below.
			offset = Vector2.UnitY * -(height + 20);

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX3], position + offset, null, c, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX3], scale, SpriteEffects.None, 0);

			c = Color.Lerp(global.C_white, global.C_blue1, 0.5f);
			c.A = (byte) (255 * alpha * alpha * alpha);
			Color c2 = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
			c2.A = (byte) (255 * alpha);
			Vector2 v = global.game_font.MeasureString(display_string);

			offset.Y += 4;

			DrawStringSmallOutline(display_string, position + offset, 1.2f, v / 2, 1f, c2, c);

			c = global.C_white;
			c.A = (byte) (192 * alpha);
			// Mirrors the top bar: with height 60 the bar is at +80 and the button hint at +84.
			offset.Y = height + 20;
			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX3], position + offset, null, c, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX3], scale, SpriteEffects.None, 0);

			c = Color.Lerp(global.C_white, global.C_blue1, 0.5f);
			c.A = (byte) (255 * alpha * alpha * alpha);
			c2 = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
			c2.A = (byte) (255 * alpha);
			v = global.game_font.MeasureString("A - SELECT   B - BACK");
			offset.Y += 4;

			DrawStringSmallOutline("A - SELECT   B - BACK", position + offset, 1.2f, v / 2, 1f, c2, c);
		}

		/// <summary>
		/// A full-width lower strip and an upper gradient 80% as wide; display_string is the
		/// outlined heading at −11 and display_string2 the shadowed body at +19.
		/// </summary>
		public void DrawExplanationBox() {
			Color c;
			c = global.AdjustBrightness(global.C_bg_fill, 0.8f);
			c.A = (byte) (192 * alpha);
			Vector2 scale = Vector2.One;
			scale.X = 640;
			scale.Y = 15;

			DrawBox(c, position + Vector2.UnitY * 15, scale.X, scale.Y);

			c = global.AdjustBrightness(global.C_bg_fill, 0.8f);
			c.A = (byte) (192 * alpha);
			scale.X *= 0.8f;

			DrawBoxGradientLeftRight(c, position - Vector2.UnitY * 15, scale.X, scale.Y);

			c = global.C_blue2;
			c.A = (byte) (255 * alpha * alpha * alpha);
			Color c2 = global.C_white;
			c2.A = (byte) (255 * alpha);
			Vector2 v = global.game_font.MeasureString(display_string);

			DrawStringSmallOutline(display_string, position - Vector2.UnitY * 11, 1f, v / 2, 1f, c2, c);

			c = global.C_blue2;
			c.A = (byte) (255 * alpha);
			c2 = global.C_white;
			c2.A = (byte) (255 * alpha);
			v = global.game_font.MeasureString(display_string2);

			DrawStringSmallShadow(display_string2, position + Vector2.UnitY * 19, 1f, v / 2, 1f, c2, c);
		}

		/// <summary>
		/// Same layout as the explanation box but narrower, 300 wide, with the upper strip at 70%
		/// and a brighter top colour.
		/// </summary>
		public void DrawTutorialBox() {
			Color c;
			c = global.AdjustBrightness(global.C_bg_fill, 0.8f);
			c.A = (byte) (192 * alpha);
			Vector2 scale = Vector2.One;
			scale.X = 300;
			scale.Y = 15;

			DrawBoxGradientLeftRight(c, position + Vector2.UnitY * 15, scale.X, scale.Y);

			c = global.AdjustBrightness(global.C_bg_fill, 1f);
			c.A = (byte) (192 * alpha);
			scale.X *= 0.7f;
			DrawBoxGradientLeftRight(c, position - Vector2.UnitY * 15, scale.X, scale.Y);

			c = global.C_blue2;
			c.A = (byte) (255 * alpha * alpha * alpha);
			Color c2 = global.C_white;
			c2.A = (byte) (255 * alpha);
			Vector2 v = global.game_font.MeasureString(display_string);

			DrawStringSmallOutline(display_string, position - Vector2.UnitY * 11, 1f, v / 2, 1f, c2, c);

			c = global.C_blue2;
			c.A = (byte) (255 * alpha);
			c2 = global.C_white;
			c2.A = (byte) (255 * alpha);
			v = global.game_font.MeasureString(display_string2);

			DrawStringSmallShadow(display_string2, position + Vector2.UnitY * 19, 1f, v / 2, 1f, c2, c);
		}

		/// <summary>
		/// Rebuilds display_string from global state on every draw, replacing anything passed to
		/// Create.
		/// </summary>
		public void DrawWaveDisplay() {
			Color c = global.C_blue2;
			c.A = (byte) (255 * alpha);
			Color c2 = Color.Lerp(global.C_white, global.C_blue1, 0.5f);
			c2.A = (byte) (255 * alpha);

			if(global.challenge < 0) {
				display_string = "WAVE " + global.wave_num;
			}
			else {
				display_string = "CHALLENGE " + (global.challenge + 1);
			}

			// Trace: wave 5, difficulty 2 and no pure cheats gives "WAVE 5 - NORMAL"; with
			// pure_cheats 3 it becomes "WAVE 5 - NORMAL (3)"; challenge 0 replaces the prefix with
			// "CHALLENGE 1".
			display_string += (" - " + difficulty_string[global.difficulty]) + ((global.pure_cheats > 0) ? (" (" + global.pure_cheats.ToString() + ")") : "");
			Vector2 v = global.game_font.MeasureString(display_string);
			// Origin X 0 left-aligns the text at position, centred only vertically.
			v.X = 0;

			DrawStringSmallShadow(display_string, position, 1f, v / 2, 1f, c2, c);
		}

		/// <summary>
		/// Three columns sit at −300, 0 and +300 from position. Score is left-aligned, enemies
		/// centred, and time right-aligned by using the full width as origin X. Rows are spaced 30
		/// apart below the header.
		/// </summary>
		public void DrawStatsDisplay() {
			Color c; 
			Vector2 scale = Vector2.One;
			c = global.C_blue2;
			c.A = (byte) (180 * alpha);
			scale.Y = 48;
			scale.X = 450;

			DrawBoxGradientLeftRight(c, position + Vector2.UnitY * 53 + Vector2.UnitY * 4, scale.X, scale.Y);

			c = global.C_white;
			c.A = (byte) (255 * alpha);
			scale.X = 400;
			scale.Y = 15;

			DrawBoxGradientLeftRight(c, position - Vector2.UnitY * 4, scale.X, scale.Y);

			c = global.AdjustBrightness(global.C_bg_fill, 1f);
			c.A = (byte) (255 * alpha);
			scale.X *= 0.8f;

			DrawBoxGradientLeftRight(c, position - Vector2.UnitY * 4, scale.X, scale.Y - 2);

			c = Color.Lerp(global.C_white, global.C_blue1, 0.5f);
			c.A = (byte) (255 * alpha * alpha * alpha);
			Color c2 = Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
			c2.A = (byte) (255 * alpha);
			string s = "TOP SCORES" + ((global.challenge > -1) ? (" - CHALLENGE " + (global.challenge + 1)) : "");
			Vector2 v = global.game_font.MeasureString(s);

			DrawStringSmallOutline(s, position - Vector2.UnitY * 30, 1f, v / 2, 1f, c2, c);

			c = global.AdjustBrightness(global.C_bg_fill, 0.8f);
			c.A = (byte) (255 * alpha);
			c2 = global.C_white;
			c2.A = (byte) (255 * alpha);
			s = "SCORE";
			v = global.game_font.MeasureString(s);
			v.X = 0;

			DrawStringSmallShadow(s, position - Vector2.UnitX * 300, 1f, v / 2, 1f, c2, c);

			s = "ENEMIES";
			v = global.game_font.MeasureString(s);

			DrawStringSmallShadow(s, position + Vector2.UnitX * 0, 1f, v / 2, 1f, c2, c);

			s = "TIME";
			v = global.game_font.MeasureString(s);
			v.Y /= 2;

			DrawStringSmallShadow(s, position + Vector2.UnitX * 300, 1f, v, 1f, c2, c);

			int i = global.challenge + 1; // -1 is not a challenge                                  

			c = global.C_blue2;
			c.A = (byte) (255 * alpha);
			c2 = global.C_white;
			c2.A = (byte) (255 * alpha);

			// Reads three entries from each list, so stats needs at least challenge + 2 entries
			// and each must hold three scores, enemy counts and times.
			for(int n = 0; n < 3; n++) {
				s = global.stats[i].scores[n].ToString();
				v = global.game_font.MeasureString(s);
				v.X = 0;

				DrawStringSmallShadow(s, position - Vector2.UnitX * 300 + Vector2.UnitY * ((n + 1) * 30), 1.1f, v / 2, 1f, c2, c);

				s = global.stats[i].enemies[n].ToString();
				v = global.game_font.MeasureString(s);

				DrawStringSmallShadow(s, position + Vector2.UnitX * 0 + Vector2.UnitY * ((n + 1) * 30), 1.1f, v / 2, 1f, c2, c);

				s = global.FloatToStringTime(global.stats[i].seconds[n]);
				v = global.game_font.MeasureString(s);
				v.Y /= 2;

				DrawStringSmallShadow(s, position + Vector2.UnitX * 300 + Vector2.UnitY * ((n + 1) * 30), 1.1f, v, 1f, c2, c);
			}
		}

		/// <summary>
		/// Two gradient circles grow with anim_state; the outer is 550 + 275 × anim_state per axis
		/// and the inner 250 + 125 × anim_state.
		/// </summary>
		public void DrawGrowingTitle() {
			Color c = global.C_white;
			c.A = (byte) (160 * alpha);

			DrawCircleGradient(c, position, 550 + 275 * anim_state, 550 + 275 * anim_state);

			c = global.C_white;
			c.A = (byte) (160 * alpha);

			DrawCircleGradient(c, position, 250 + 125 * anim_state, 250 + 125 * anim_state);

			c = Color.Lerp(global.C_blue1, global.C_white, 0.5f);
			c.A = (byte) (255 * alpha * alpha * alpha);
			Color c2 = global.C_blue2;
			c2.A = (byte) (255 * alpha);
			Vector2 v = global.large_font.MeasureString(display_string);

			// With a non-empty second line the title rises from −12 to −24 as anim_state goes 0 to
			// 2. Otherwise the offset is negated, pushing it down 4 to 8, and the text scale grows
			// from 0.5 to 1.
			DrawStringLargeOutline(display_string, position - Vector2.UnitY * ((display_string2 != "") ? (12f + 6 * anim_state) : (-4 - 2 * anim_state)), 0.5f + 0.25f * anim_state, v / 2, 2f, c2, c);

			v = global.large_font.MeasureString(display_string2);

			DrawStringLargeOutline(display_string2, position + Vector2.UnitY * (20f + 10 * anim_state), 0.5f + 0.25f * anim_state, v / 2, 2f, c2, c);
		}

		/// <summary>
		/// Reuses the growing-title header, then draws up to three left-aligned detail lines whose
		/// indent, spacing and scale all grow with anim_state.
		/// </summary>
		public void DrawFinishedTitle() {
			Color c = global.C_white;
			c.A = (byte) (160 * alpha);

			DrawCircleGradient(c, position, 550 + 275 * anim_state, 550 + 275 * anim_state);

			c = global.C_white;
			c.A = (byte) (160 * alpha);

			DrawCircleGradient(c, position, 250 + 125 * anim_state, 250 + 125 * anim_state);

			c = Color.Lerp(global.C_blue1, global.C_white, 0.5f);
			c.A = (byte) (255 * alpha * alpha * alpha);
			Color c2 = global.C_blue2;
			c2.A = (byte) (255 * alpha);
			Vector2 v = global.large_font.MeasureString(display_string);

			DrawStringLargeOutline(display_string, position - Vector2.UnitY * ((display_string2 != "") ? (12f + 6 * anim_state) : (-4 - 2 * anim_state)), 0.5f + 0.25f * anim_state, v / 2, 2f, c2, c);

			v = global.large_font.MeasureString(display_string2);

			c2 = Color.Lerp(global.C_blue2, global.C_blue1, 0.3f);
			c2.A = (byte) (255 * alpha);			
			c = Color.Lerp(global.C_white, global.C_blue1, 0.5f);
			c.A = (byte) (255 * alpha);
			v.X = 0;

			// At anim_state 2 the detail lines start 200 left of position at rows 20, 60 and 100,
			// at scale 0.6.
			DrawStringLargeShadow(display_string2, position - Vector2.UnitX * (100 + 50f * anim_state) + Vector2.UnitY * (10 + 5 * anim_state), 0.3f + 0.15f * anim_state, v / 2, 1.5f, c, c2);

			v = global.large_font.MeasureString(display_string3);
			v.X = 0;

			DrawStringLargeShadow(display_string3, position - Vector2.UnitX * (100 + 50f * anim_state) + Vector2.UnitY * (30 + 15 * anim_state), 0.3f + 0.15f * anim_state, v / 2, 1.5f, c, c2);

			v = global.large_font.MeasureString(display_string4);
			v.X = 0;

			DrawStringLargeShadow(display_string4, position - Vector2.UnitX * (100 + 50f * anim_state) + Vector2.UnitY * (50 + 25 * anim_state), 0.3f + 0.15f * anim_state, v / 2, 1.5f, c, c2);
		}

		public void DrawPlayerIndicator() {
			Color c;
			// Step π/51 spaces the 50 dots evenly inside half a turn starting from π; player 1
			// negates the step and so mirrors the arc.
			float angle_offset = MathHelper.Pi / (num_charge_lines + 1);
			if(player_index == 1) angle_offset *= -1;
			// Trace: half charge gives portion 0.5, which becomes 25 after the multiply below, so
			// dots 0 to 24 are lit and the rest are dim.
			float portion = global.player_manager.player[player_index].charge_time / global.player_manager.player[player_index].charge_full;
			Vector2 offset = Vector2.Zero;
			float base_angle = MathHelper.Pi;
			// The same sine drives both the white blend of the lit colour and the lit dot size,
			// 0.15 ± 0.025.
			float d = (float) Math.Sin(global.player_manager.player[player_index].rotation2 * 8f);

			c = Color.Lerp(global.C_blue1, global.C_blue2, 0.25f);
			c = Color.Lerp(c, global.C_white, portion * (0.5f + d * 0.5f));
			d = 0.15f + d * 0.025f;
			portion *= num_charge_lines;

			for(int i = 0; i < num_charge_lines; i++) {
				// The angle is stepped before each draw, so the first dot sits one step away from
				// π, not on it.
				base_angle -= angle_offset;
				offset = global.AngleToVector(base_angle) * 40;
				if(portion > i) {
					c.A = (byte) (255 * alpha);
					global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_CIRCLE], global.player_manager.player[player_index].position + offset, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_CIRCLE], d, SpriteEffects.None, 0);
				} 
				else {
					c.A = (byte) (92 * alpha);
					global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_CIRCLE], global.player_manager.player[player_index].position + offset, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_CIRCLE], 0.1f, SpriteEffects.None, 0);
				}
			}

			// Armour pips are 30 degrees apart and run the opposite way round from π to the charge
			// dots, giving armor_upgrade + 3 slots.
			angle_offset = MathHelper.TwoPi / 12;
			base_angle = MathHelper.Pi;
			if(player_index == 1) angle_offset *= -1;

			for(int i = 0; i < global.player_manager.player[player_index].armor_upgrade + 3; i++) {
				base_angle += angle_offset;
				offset = global.AngleToVector(base_angle) * 40;

				if(global.player_manager.player[player_index].armor > i) {
					float scale = 0.125f;

					// Pips throb most while recovering from damage or at one armour, less at two,
					// and not at all above that.
					if(global.player_manager.player[player_index].damage_recovery > 0 || global.player_manager.player[player_index].armor == 1)
						scale = 0.125f + (float) Math.Sin(anim_state) * 0.03f;
					else if(global.player_manager.player[player_index].armor == 2)
						scale = 0.125f + (float) Math.Sin(anim_state) * 0.015f;

					c = Color.Lerp(global.C_blue1, global.C_blue2, 0.25f);
					c.A = (byte) (255 * alpha);
					global.sprite_batch.Draw(global.textures[(int)TextureList.UI_CIRCLE], global.player_manager.player[player_index].position + offset, null, c, 0, global.texture_centers[(int)TextureList.UI_CIRCLE], scale, SpriteEffects.None, 0);

					c = global.C_blue2;
					c.A = (byte) (150 * alpha);
					global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_CIRCLE], global.player_manager.player[player_index].position + offset, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_CIRCLE], scale, SpriteEffects.None, 0);
				}
				else {
					c = Color.Lerp(global.C_blue1, global.C_blue2, 0.25f);
					c.A = (byte) (255 * alpha);
					global.sprite_batch.Draw(global.textures[(int)TextureList.UI_CIRCLE_OPEN1], global.player_manager.player[player_index].position + offset, null, c, 0, global.texture_centers[(int)TextureList.UI_CIRCLE_OPEN1], 0.125f, SpriteEffects.None, 0);
				}
			}
		}

		public void DrawMenuSelection() {
			Color c = global.C_blue1;
			// The highlight alpha is multiplied by anim_state, so an unselected item at anim_state
			// 0 shows no bars and only its text.
			c.A = (byte) (255 * alpha * anim_state * (0.9f + (float) Math.Sin(anim_state2) * 0.1f));
			Vector2 scale = Vector2.One;
			scale.X = 640 * (0.9f + (float) Math.Sin(-anim_state2) * 0.1f);
			scale.Y = 17;

			DrawBoxGradientLeftRight(c, position + Vector2.UnitY * -3.5f, scale.X, scale.Y);

			scale.X = 580 * (0.9f + (float) Math.Sin(-anim_state2) * 0.1f);
			scale.Y = 14;

			c = global.C_white;
			c.A = (byte) (255 * alpha * anim_state * (0.9f + (float) Math.Sin(-anim_state2) * 0.1f));

			DrawBoxGradientLeftRight(c, position + Vector2.UnitY * -3.5f, scale.X, scale.Y);

			Color c2 = global.C_white;
			c2.A = (byte) (112 * alpha * (0.85f + (float) Math.Sin(-anim_state2) * 0.15f));

			// The wide glow's horizontal size is 700 × anim_state, so it opens sideways from
			// nothing as the item becomes selected.
			DrawCircleGradient(c2, position + Vector2.UnitY * -4, 700 * anim_state, 32f);

			c = global.C_blue2;
			c.A = (byte) (255 * alpha);
			// Unlocked items blend from white toward blue as they are selected; locked items keep
			// a fixed blue mix regardless of selection.
			c2 = (unlock) ? Color.Lerp(global.C_white, global.C_blue1, anim_state * 0.7f) : Color.Lerp(global.C_blue2, global.C_blue1, 0.5f);
			c2.A = c.A;

			if(!double_strings) {
				Vector2 v = global.game_font.MeasureString(display_string);

				// The text grows up to 1.3 times at full selection.
				DrawStringSmallShadow(display_string, position, 1f + anim_state * 0.3f, v / 2, 1f, c2, c);
			}
			else {
				Vector2 v = global.game_font.MeasureString(display_string);
				v.X = 0;

				DrawStringSmallShadow(display_string, position - Vector2.UnitX * 280, 1f + anim_state * 0.3f, v / 2, 1f, c2, c);

				v = global.game_font.MeasureString(display_string2);
				v.Y /= 2;

				DrawStringSmallShadow(display_string2, position + Vector2.UnitX * 280, 1f + anim_state * 0.3f, v, 1f, c2, c);
			}

			// The flash ring grows with height, 30 per Update once SelectionFlash starts it, and
			// stays fully opaque while visible.
			if(height > 0f) {
				c2.A = (byte) (255 * alpha);

				DrawCircleGradient(c2, position + Vector2.UnitY * -4, 300 * height, 300 * height);
			}
		}

		public void DrawMainLogo() {
			Color c = global.C_blue1;
			c.A = (byte) (255 * alpha);
			Vector2 v = position;

			// Two stacked layers, blue then white, share the shrinking scale 1.04 − anim_state
			// from Update.
			global.sprite_batch.Draw(global.textures[(int)TextureList.RADIAN_LOGO2], v, null, c, 0f, global.texture_centers[(int)TextureList.RADIAN_LOGO2], 1.04f - anim_state, SpriteEffects.None, 0);

			c = global.C_white;
			c.A = (byte) (255 * alpha);

			global.sprite_batch.Draw(global.textures[(int)TextureList.RADIAN_LOGO1], v, null, c, 0f, global.texture_centers[(int)TextureList.RADIAN_LOGO1], 1.04f - anim_state, SpriteEffects.None, 0);
		}

		public void DrawMainTitle() {
			Color c = global.C_blue1;
			c.A = (byte) (255 * alpha);
			Vector2 v = position;

			global.sprite_batch.Draw(global.textures[(int)TextureList.RADIAN_TITLE2], v, null, c, 0f, global.texture_centers[(int)TextureList.RADIAN_TITLE2], 1f, SpriteEffects.None, 0);

			c = global.C_white;
			c.A = (byte) (255 * alpha);

			global.sprite_batch.Draw(global.textures[(int)TextureList.RADIAN_TITLE1], v, null, c, 0f, global.texture_centers[(int)TextureList.RADIAN_TITLE1], 1f, SpriteEffects.None, 0);
		}

		public void DrawJoyJoyTitle() {
			Color c = global.C_white;
			// The glow layer pulses between A 145 and 255 and is drawn at twice the scale of the
			// other layers; all three use alpha squared, so they fade in late.
			c.A = (byte) ((200 + Math.Sin(anim_state2) * 55) * alpha * alpha);

			global.sprite_batch.Draw(global.textures[(int)TextureList.TITLE2], position, null, c, 0f, global.texture_centers[(int)TextureList.TITLE2], 2 + anim_state * 2, SpriteEffects.None, 0);

			c = global.C_white;
			c.A = (byte) (160 * alpha * alpha);

			global.sprite_batch.Draw(global.textures[(int)TextureList.TITLE1], position, null, c, 0f, global.texture_centers[(int)TextureList.TITLE1], 1 + anim_state, SpriteEffects.None, 0);

			c = Color.Lerp(global.C_blue1, global.C_blue2, 0.2f + (float) Math.Sin(anim_state2) * 0.2f);
			c.A = (byte) (255 * alpha * alpha);

			global.sprite_batch.Draw(global.textures[(int)TextureList.TITLE3], position, null, c, 0f, global.texture_centers[(int)TextureList.TITLE3], 1 + anim_state, SpriteEffects.None, 0);
		}

		public void DrawPressStart() {
			Color c = Color.Lerp(global.C_blue1, global.C_blue2, anim_state);

			c.A = (byte) (255 * alpha);
			// Origin Y 0 and half the width centre the text horizontally with its top at position;
			// the coloured copy offset by 1 acts as a shadow.
			Vector2 origin = global.game_font.MeasureString("PRESS START");
			origin.Y = 0;

			global.sprite_batch.DrawString(global.game_font, "PRESS START", position + Vector2.One * 1f, c, 0, origin / 2, 0.5f, SpriteEffects.None, 0);

			c = global.C_white;
			c.A = (byte) (255 * alpha);

			global.sprite_batch.DrawString(global.game_font, "PRESS START", position, c, 0, origin / 2, 0.5f, SpriteEffects.None, 0);
		}

		public void DrawEncouragement() {
			Color c = global.C_white;
			c.A = (byte) (220 * alpha);

			// At alpha 0, anim_state 4 makes the outer circle 2000 and the text scale 5.5; both
			// shrink to 400 and 1.5 as alpha reaches 1.
			DrawCircleGradient(c, position, 400 + 400 * anim_state, 400 + 400 * anim_state);

			c = global.C_white;
			c.A = (byte) (160 * alpha);

			DrawCircleGradient(c, position, 150 + 150 * anim_state, 150 + 150 * anim_state);

			c = global.C_blue2;
			c.A = (byte) (255 * alpha);
			Color c2 = Color.Lerp(global.C_blue1, global.C_white, 0.5f);
			c2.A = (byte) (255 * alpha * alpha * alpha);
			// Subtracting 10 from the measured height before halving shifts the text's vertical
			// origin, lowering it 5 font units from true centre.
			Vector2 v = global.large_font.MeasureString(display_string) - Vector2.UnitY * 10;

			DrawStringLargeOutline(display_string, position, 1.5f + anim_state, v / 2, 2f, c, c2);
		}

		public void DrawRespawn() {
			// Unlike the other types, this one derives its animation inside Draw, so the wobble
			// phase advances once per Draw call, not per Update.
			anim_state = (1 - alpha) * (1 - alpha);
			anim_state2 = (anim_state2 + 0.05f) % MathHelper.TwoPi;

			Color c = global.C_white;
			c.A = (byte) (192 * alpha * alpha);

			DrawCircleGradient(c, position, 150 + 150 * anim_state, 150 + 150 * anim_state);

			c = global.C_blue2;
			c.A = (byte) (255 * alpha);
			Color c2 = Color.Lerp(global.C_blue1, global.C_white, 0.5f);
			c2.A = (byte) (255 * alpha * alpha * alpha);
			Vector2 v = global.large_font.MeasureString(display_string);

			// Scale 0.6 × (1 + anim_state) plus a 0.01 wobble: 1.2 at alpha 0, falling to 0.6 when
			// fully faded in.
			DrawStringLargeOutline(display_string, position, 0.6f + 0.6f * anim_state + 0.01f * (float) Math.Sin(anim_state2), v / 2, 1f, c, c2);
		}

		/// <summary>
		/// Four diagonal copies in c2, offset by thickness, frame the c1 text drawn last on top.
		/// Every string helper halves the scale it is given.
		/// </summary>
		public void DrawStringLargeOutline(String s, Vector2 pos, float scale, Vector2 align, float thickness, Color c1, Color c2) {
			global.sprite_batch.DrawString(global.large_font, s, pos + Vector2.One * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.large_font, s, pos - Vector2.One * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.large_font, s, pos + Vector2.UnitX * thickness - Vector2.UnitY * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.large_font, s, pos - Vector2.UnitX * thickness + Vector2.UnitY * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.large_font, s, pos, c1, 0, align, scale * 0.5f, SpriteEffects.None, 0);
		}

		/// <summary>
		/// Small-font version using four axis-aligned offsets instead of diagonal ones.
		/// </summary>
		public void DrawStringSmallOutline(String s, Vector2 pos, float scale, Vector2 align, float thickness, Color c1, Color c2) {
			global.sprite_batch.DrawString(global.game_font, s, pos + Vector2.UnitX * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.game_font, s, pos - Vector2.UnitX * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.game_font, s, pos - Vector2.UnitY * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.game_font, s, pos + Vector2.UnitY * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.game_font, s, pos, c1, 0, align, scale * 0.5f, SpriteEffects.None, 0);
		}

		/// <summary>
		/// A single shadow copy offset down and right by thickness, then the text; c1 is the face
		/// colour and c2 the shadow.
		/// </summary>
		public void DrawStringLargeShadow(String s, Vector2 pos, float scale, Vector2 align, float thickness, Color c1, Color c2) {
			global.sprite_batch.DrawString(global.large_font, s, pos + Vector2.One * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.large_font, s, pos, c1, 0, align, scale * 0.5f, SpriteEffects.None, 0);
		}

		public void DrawStringSmallShadow(String s, Vector2 pos, float scale, Vector2 align, float thickness, Color c1, Color c2) {
			global.sprite_batch.DrawString(global.game_font, s, pos + Vector2.One * thickness, c2, 0, align, scale * 0.5f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.game_font, s, pos, c1, 0, align, scale * 0.5f, SpriteEffects.None, 0);
		}

		public void DrawWeaponList() {
			Color c1;
			Color c2 = global.C_white;
			Vector2 point = global.player_manager.player[player_index].position;
			Vector2 adj = Vector2.Zero;
			Vector2 highlight = Vector2.Zero;
			int num_weapons = 0;

			// First pass counts the owned weapons, those whose upgrade level is not −1, so the row
			// can be centred before drawing.
			for(int i = 0; i < (int)WeaponType.WT_NUM_WEAPON_TYPES; i++) {
				if(global.player_manager.player[player_index].weapon_upgrade[i] > -1)
					num_weapons++;
			}

			// Eases from 0.5 at alpha 0 to 1 at full alpha as 1 − (1 − alpha)³. At alpha 0.5 that
			// gives 0.9375, so the icons spread outward as the list fades in.
			float a = 0.5f + 0.5f * (1 - (1 - alpha) * (1 - alpha) * (1 - alpha));
			// Starts at the left so num_weapons icons spaced x_offset * a apart are centred on the player;
			// with 3 icons and a = 1 the first is 55 pixels left.
			adj.X = (num_weapons - 1) / 2f * -x_offset * a;
			adj.Y = 75;

			for(int i = 0; i < (int)WeaponType.WT_NUM_WEAPON_TYPES; i++) {
				if(global.player_manager.player[player_index].weapon_upgrade[i] > -1) {
					// The current weapon gets backing discs in its weapon colour and full opacity,
					// and records a label point 45 below its icon.
					if((int) global.player_manager.player[player_index].weapon == i) {
						c1 = global.AdjustBrightness(global.player_manager.player[player_index].weapon_color, 0.8f);
						c1.A = (byte) (255 * alpha);
						global.sprite_batch.Draw(global.textures[(int)TextureList.UI_CIRCLE], point + adj, null, c1, 0, global.texture_centers[(int)TextureList.UI_CIRCLE], 0.44f, SpriteEffects.None, 0);

						c1 = global.player_manager.player[player_index].weapon_color;
						c1.A = (byte) (255 * alpha);
						global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_CIRCLE], point + adj, null, c1, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_CIRCLE], 0.42f, SpriteEffects.None, 0);

						c1 = global.C_white;
						c1.A = (byte) (255 * alpha);
						highlight = point + adj + Vector2.UnitY * 45;
					}
					else {
						c1 = global.C_blue2;
						c1.A = (byte) (150 * alpha);
					}

					c2 = global.AdjustBrightness(global.C_blue1, 0.8f);
					c2.A = c1.A;

					// Texture indices are offsets from ICON_POWER1 by upgrade level and from
					// ICON_W_VULCAN by weapon index, so those entries must be consecutive in
					// TextureList. Each group uses its first texture's centre as the origin.
					global.sprite_batch.Draw(global.textures[(int)TextureList.ICON_POWER1 + global.player_manager.player[player_index].weapon_upgrade[i]], point + adj + Vector2.One, null, c2, 0, global.texture_centers[(int)TextureList.ICON_POWER1], 0.4f, SpriteEffects.None, 0);
					global.sprite_batch.Draw(global.textures[(int)TextureList.ICON_POWER1 + global.player_manager.player[player_index].weapon_upgrade[i]], point + adj, null, c1, 0, global.texture_centers[(int)TextureList.ICON_POWER1], 0.4f, SpriteEffects.None, 0);
					global.sprite_batch.Draw(global.textures[(int)TextureList.ICON_W_VULCAN + i], point + adj + Vector2.One, null, c2, MathHelper.PiOver4, global.texture_centers[(int)TextureList.ICON_W_VULCAN], 0.4f, SpriteEffects.None, 0);
					global.sprite_batch.Draw(global.textures[(int)TextureList.ICON_W_VULCAN + i], point + adj, null, c1, MathHelper.PiOver4, global.texture_centers[(int)TextureList.ICON_W_VULCAN], 0.4f, SpriteEffects.None, 0);

					// For the first half unit after activation two rings expand around the current
					// icon while their alpha falls from 255 to 0 as 510 × (0.5 − anim_state).
					if((int) global.player_manager.player[player_index].weapon == i && anim_state < 0.5f) {
						c1 = global.player_manager.player[player_index].weapon_color;
						c1.A = (byte) (510 * (0.5f - anim_state));

						global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_RING], point + adj, null, c1, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_RING], 0.22f + anim_state * 0.2f, SpriteEffects.None, 0);
						global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_RING], point + adj, null, c1, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_RING], 0.22f + anim_state * 0.3f, SpriteEffects.None, 0);
					}

					adj.X += x_offset * a;
				}
			}

			// The label goes to the recorded highlight point; if the current weapon was not in the
			// owned list that point stays at the zero vector.
			string s = global.item_manager.item_names[(int) global.player_manager.player[player_index].weapon];
			Vector2 v = global.game_font.MeasureString(s) / 2;

			c1 = global.AdjustBrightness(global.player_manager.player[player_index].weapon_color, 0.8f);
			c1.A = (byte) (255 * alpha);
			c2 = global.C_white;
			c2.A = (byte) (255 * alpha);

			DrawStringSmallShadow(s, highlight, 1f, v, 1f, c2, c1);

			string s2 = "";

			// Upgrade level 1 adds "Pro" and 2 adds "Ultimate" 22 below the name; any other level
			// adds no second line.
			switch(global.player_manager.player[player_index].weapon_upgrade[(int) global.player_manager.player[player_index].weapon]) {
				case 0: break;
				case 1:
					s2 = "Pro";
					break;
				case 2:
					s2 = "Ultimate";
					break;
			}

			if(s2 != "") {
				highlight.Y += 22;
				v = global.game_font.MeasureString(s2) / 2;

				DrawStringSmallShadow(s2, highlight, 1f, v, 1f, c2, c1);
			}
		}

		public void DrawScoreDisplay() {
			string s = global.score_total.ToString();
			Color c = global.C_white;
			Color c2 = global.C_blue1;
			c.A = (byte) (255 * alpha);
			c2.A = (byte) (255 * alpha);
			Vector2 origin = global.game_font.MeasureString(s) / 2;
			Color c3 = global.AdjustBrightness(global.C_blue1, 1f);
			c3.A = (byte) (160 * alpha);
			Vector2 scale = Vector2.One;
			scale.Y = 3;
			scale.X = 0.27f;

			// Rotated by 90 degrees, the gradient bar lies horizontally behind the score; a
			// slightly smaller darker bar is laid over it.
			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX2], position + Vector2.UnitY * -4, null, c3, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX2], scale, SpriteEffects.None, 0);

			scale.Y = 2.5f;
			scale.X = 0.23f;
			c3 = global.C_blue2;
			c3.A = (byte) (128 * alpha);

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX2], position + Vector2.UnitY * -4, null, c3, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX2], scale, SpriteEffects.None, 0);

			c2 = global.C_bg_fill;
			c2.A = (byte) (255 * alpha);

			// Score text is centred at scale 0.6 with a background-coloured copy offset by 1 as a
			// shadow.
			global.sprite_batch.DrawString(global.game_font, s, position + Vector2.One * 1f, c2, 0, origin, 0.6f, SpriteEffects.None, 0);
			global.sprite_batch.DrawString(global.game_font, s, position, c, 0, origin, 0.6f, SpriteEffects.None, 0);
		}

		public void DrawWaveTitle() {
			// Skips all drawing once fully faded.
			if(alpha > 0) {
				Color c = global.C_white;
				c.A = (byte) (220 * alpha);

				DrawCircleGradient(c, position, 150 + 150 * anim_state, 150 + 150 * anim_state);

				c = global.C_white;
				c.A = (byte) (160 * alpha);

				DrawCircleGradient(c, position, 100 + 100 * anim_state, 100 + 100 * anim_state);

				string s;

				if(global.challenge < 0) {
					// Turbo mode adds 30 to the shown wave number; challenge mode shows "GO!"
					// instead of a number.
					s = "WAVE " + (global.wave_num + (global.turbo ? 30 : 0));
				}
				else {
					s = "GO!";
				}

				c = Color.Lerp(global.C_blue1, global.C_white, 0.5f);
				c.A = (byte) (255 * alpha * alpha * alpha);
				Color c2 = global.C_blue2;
				c2.A = (byte) (255 * alpha);
				Vector2 v = global.large_font.MeasureString(s) - Vector2.UnitY * 10;

				// The scale rises from 0.75 to 1.5 as the Update timer reaches 3.
				DrawStringLargeOutline(s, position, 0.75f + anim_state * 0.25f, v / 2, 2f, c2, c);
			}
		}

		public void DrawBorder() {
			// Outline corners sit half a unit inside the filled frame, whose edges are 64 and 1216
			// across and 36 and 684 down.
			Vector2 v1 = new Vector2(64.5f, 36.5f);
			Vector2 v2 = new Vector2(1215.5f, 36.5f);
			Vector2 v3 = new Vector2(64.5f, 683.5f);
			Vector2 v4 = new Vector2(1215.5f, 683.5f);

			Color c = global.AdjustBrightness(global.C_bg_fill, 0.8f);
			c.A = (byte) (128 * alpha);

			// Trace: corners (64, 0) and (1216, 36) give a centre of (640, 18) and a half-span of
			// (576, 18) for the top strip; the bottom strip mirrors it.
			DrawBox(c, Vector2.UnitX * 64, Vector2.UnitX * (1280 - 64) + Vector2.UnitY * 36);
			DrawBox(c, Vector2.UnitY * (720 - 36) + Vector2.UnitX * 64, Vector2.UnitX * (1280 - 64) + Vector2.UnitY * 720);

			// The side columns span the full height, and the flipped right column shades the
			// gradient the opposite way to the left.
			DrawBoxGradientLeft(c, Vector2.Zero, Vector2.UnitY * 720 + Vector2.UnitX * 64);
			DrawBoxGradientRight(c, Vector2.UnitX * (1280 - 64), Vector2.UnitY * 720 + Vector2.UnitX * 1280);

			c = global.C_white;
			c.A = (byte) (255 * alpha);
			float thickness = 1.5f;

			DrawLine(v1, v2, c, thickness);
			DrawLine(v2, v4, c, thickness);
			DrawLine(v4, v3, c, thickness);
			DrawLine(v3, v1, c, thickness);
		}

		// external drawing functions
		public void DrawCircleGradient(Color c, Vector2 v1, float sx, float sy) {
			// Sizes are multiplied by 1/64 for the texture scale, so DrawCircleGradient(c, p, 640,
			// 640) draws at scale 10 around p.
			Vector2 scale = Vector2.UnitX * sx + Vector2.UnitY * sy;
			Vector2 pos = v1;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_CIRCLE], pos, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_CIRCLE], scale * 0.015625f, SpriteEffects.None, 0);
		}

		public void DrawBox(Color c, Vector2 v1, Vector2 v2) {
			// The half-span is added to v1 to find the centre, and multiplied by 1/64 for the
			// scale applied about the texture centre.
			Vector2 scale = (v2 - v1) / 2;
			Vector2 pos = v1 + scale;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_BOX], pos, null, c, 0, global.texture_centers[(int)TextureList.UI_BOX], scale * 0.015625f, SpriteEffects.None, 0);
		}

		/// <summary>
		/// Here v1 is the centre and sx, sy stand where the corner overload uses the half-span, so
		/// a width of 300 covers the same span as corners 600 apart.
		/// </summary>
		public void DrawBox(Color c, Vector2 v1, float sx, float sy) {
			Vector2 scale = Vector2.UnitX * sx + Vector2.UnitY * sy;
			Vector2 pos = v1;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_BOX], pos, null, c, 0, global.texture_centers[(int)TextureList.UI_BOX], scale * 0.015625f, SpriteEffects.None, 0);
		}

		public void DrawBoxGradientUpDown(Color c, Vector2 v1, Vector2 v2) {
			Vector2 scale = (v2 - v1) / 2;
			Vector2 pos = v1 + scale;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX2], pos, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX2], scale * 0.015625f, SpriteEffects.None, 0);
		}

		public void DrawBoxGradientUpDown(Color c, Vector2 v1, float sx, float sy) {
			Vector2 scale = Vector2.UnitX * sx + Vector2.UnitY * sy;
			Vector2 pos = v1;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX2], pos, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX2], scale * 0.015625f, SpriteEffects.None, 0);
		}

		/// <summary>
		/// The texture is rotated by 90 degrees to turn its gradient sideways, so the X and Y
		/// scales are swapped first to keep the box's intended width and height.
		/// </summary>
		public void DrawBoxGradientLeftRight(Color c, Vector2 v1, Vector2 v2) {
			Vector2 scale = (v2 - v1) / 2;
			Vector2 pos = v1 + scale;

			float f = scale.X;
			scale.X = scale.Y;
			scale.Y = f;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX2], pos, null, c, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX2], scale * 0.015625f, SpriteEffects.None, 0);
		}

		public void DrawBoxGradientLeftRight(Color c, Vector2 v1, float sx, float sy) {
			Vector2 scale = Vector2.UnitX * sx + Vector2.UnitY * sy;
			Vector2 pos = v1;

			float f = scale.X;
			scale.X = scale.Y;
			scale.Y = f;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX2], pos, null, c, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX2], scale * 0.015625f, SpriteEffects.None, 0);
		}

		public void DrawBoxGradientDown(Color c, Vector2 v1, Vector2 v2) {
			Vector2 scale = (v2 - v1) / 2;
			Vector2 pos = v1 + scale;

			// Same as the upward gradient box but flipped vertically to reverse the gradient
			// direction.
			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX1], pos, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX1], scale * 0.015625f, SpriteEffects.FlipVertically, 0);
		}

		public void DrawBoxGradientUp(Color c, Vector2 v1, Vector2 v2) {
			Vector2 scale = (v2 - v1) / 2;
			Vector2 pos = v1 + scale;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX1], pos, null, c, 0, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX1], scale * 0.015625f, SpriteEffects.None, 0);
		}

		/// <summary>
		/// Rotated 90 degrees with swapped scales like the left-right box; DrawBoxGradientRight
		/// adds a vertical flip to reverse the direction.
		/// </summary>
		public void DrawBoxGradientLeft(Color c, Vector2 v1, Vector2 v2) {
			Vector2 scale = (v2 - v1) / 2;
			Vector2 pos = v1 + scale;

			float f = scale.X;
			scale.X = scale.Y;
			scale.Y = f;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX1], pos, null, c, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX1], scale * 0.015625f, SpriteEffects.None, 0);
		}

		public void DrawBoxGradientRight(Color c, Vector2 v1, Vector2 v2) {
			Vector2 scale = (v2 - v1) / 2;
			Vector2 pos = v1 + scale;

			float f = scale.X;
			scale.X = scale.Y;
			scale.Y = f;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_GRADIENT_BOX1], pos, null, c, MathHelper.PiOver2, global.texture_centers[(int)TextureList.UI_GRADIENT_BOX1], scale * 0.015625f, SpriteEffects.FlipVertically, 0);
		}

		public void DrawLine(Vector2 v1, Vector2 v2, Color c, float thickness) {
			// The bar is rotated to the angle of v1 − v2 and centred on the midpoint; its length
			// term adds thickness to the distance, and the width is half the thickness.
			Vector2 scale = v1 - v2;
			Vector2 pos = (v1 + v2) * 0.5f;
			float f = scale.Length();
			float rot = global.VectorToAngle(scale);
			scale.X = thickness * 0.5f; scale.Y = (f + thickness) / 128f;

			global.sprite_batch.Draw(global.textures[(int)TextureList.UI_LINE_BAR], pos, null, c, rot, global.texture_centers[(int)TextureList.UI_LINE_BAR], scale, SpriteEffects.None, 0);
		}
	}
}
