/*
 * Handles keyboard and on-screen button input for the speed menu: it changes the requested speed
 * in SYS_Data.CMS and moves to the main or balance menu. KeyDown and MouseClick feed the same
 * private activate_ methods, so a key and its matching button act alike. Up and Down snap the
 * requested speed to multiples of LargeInc, while Left and Right step it by SmallInc. Each arrow
 * press reloads that arrow's MENU_Base timer and plays a key sound. initialise rebuilds
 * requestedBalance to suit the current transmission type.
 */
using System;
using System.Windows.Forms;

namespace CommandModule
{
	/// <summary>
	/// This is the Command window MENU_Speed Event class - even though it does quite a bit.
	/// </summary>
	class EVENT_Speed : EVENT_Base
	{
		// Constructor - basic - use the base class
		public EVENT_Speed(SYS_Display DSP)
		{
			// The stored display is what the Back and Balance actions test against, so they only
			// act while the speed menu is current.
			this.DSP = DSP;
		}

		public override void KeyUp(object sender, KeyEventArgs e)
		{
			// None required
		}

		public override void KeyDown(object sender, KeyEventArgs e)
		{
			// Return stands in for Back. Select, Print and any other key are left with Handled
			// false.
			switch ( e.KeyCode )
			{
				case Keys.Return:
					activate_BackButton();
					e.Handled = true;
					break;
				case Keys.Up:
					activate_UpButton();
					e.Handled = true;
					break;
				case Keys.Down:
					activate_DownButton();
					e.Handled = true;
					break;
				case Keys.Left:
					activate_LeftButton();
					e.Handled = true;
					break;
				case Keys.Right:
					activate_RightButton();
					e.Handled = true;
					break;
				case Keys.Execute:
					// Execute is marked handled even when the balance menu is not offered, so the
					// key is consumed either way.
					if ( SYS_Config.IsA4wdBed )
					{
						activate_BalanceButton();
					}
					e.Handled = true;
					break;
				case Keys.Select:
					break;
				case Keys.Print:
					break;
			}
		}

		public void MouseClick(object sender, EventArgs e)
		{
			// The sender is cast to PictureBox and dispatched by its Name, so a control with a
			// different name does nothing.
			switch ( ((PictureBox)sender).Name )
			{
				case "Button_Back":
					activate_BackButton();
					break;
				case "Button_Balance":
					activate_BalanceButton();
					break;
				case "Button_Up":
					activate_UpButton();
					break;
				case "Button_Down":
					activate_DownButton();
					break;
				case "Button_Left":
					activate_LeftButton();
					break;
				case "Button_Right":
					activate_RightButton();
					break;
				case "Button_Snap":
					MENU_Base.snapButtonPressed();
					break;
				default:
					break;
			} 

		}

		private void activate_BackButton()
		{
			// Get out of Speed Menu
			if ( DSP.currentMenu == DSP.menuSpeed )
			{
				// The back flag is set on the speed menu before the main menu is activated.
				DSP.currentMenu.setBackButton(true);
				DSP.currentMenu.activateMenu(DSP.menuMain);
			}
		}

		private void activate_BalanceButton()
		{
			// Show Balance Menu
			if ( DSP.currentMenu == DSP.menuSpeed )
			{
				PictureBox btn;
				// The button is found through the menu's controlMatrix. Its old image is disposed
				// before the pressed image replaces it, and Refresh redraws it before the menu
				// switch.
				btn = (PictureBox)(DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Balance"]]);
				btn.Image.Dispose();
				btn.Image = SYS_Display.imageResource("PIC_BUTTON_Balance_DOWN");
				btn.Refresh();
				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
				DSP.currentMenu.activateMenu(DSP.menuBalance);
			}
		}

		private void activate_UpButton()
		{
			// Increase Speed Requested
			MENU_Base.UpArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
				double temp_data;

				// Rounds up to the next LargeInc multiple. For example, with LargeInc 5, a value
				// of 23 gives ceiling(4.6)*5 = 25, which differs from 23, so the speed becomes 25.
				// A value already at 25 gives 25 again, so it moves on to 30.
				temp_data = System.Math.Ceiling(SYS_Data.CMS.requestedSpeed.BaseValue / SYS_Data.CMS.requestedSpeed.LargeInc) * SYS_Data.CMS.requestedSpeed.LargeInc;
				if (SYS_Data.CMS.requestedSpeed.BaseValue == temp_data)
				{
					SYS_Data.CMS.requestedSpeed.SetTo(SYS_Data.CMS.requestedSpeed.WorkingUnits, temp_data + SYS_Data.CMS.requestedSpeed.LargeInc);
				}
				else
				{
					SYS_Data.CMS.requestedSpeed.SetTo(SYS_Data.CMS.requestedSpeed.WorkingUnits, temp_data);
				}
		}

		private void activate_DownButton()
		{
			// Decrease Speed Requested
			MENU_Base.DownArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
				double temp_data;

				// Same as above but rounding down. With LargeInc 5, a value of 23 floors to 20,
				// and a value already at 20 steps down to 15.
				temp_data = System.Math.Floor(SYS_Data.CMS.requestedSpeed.BaseValue / SYS_Data.CMS.requestedSpeed.LargeInc) * SYS_Data.CMS.requestedSpeed.LargeInc;
				if (SYS_Data.CMS.requestedSpeed.BaseValue == temp_data)
				{
					SYS_Data.CMS.requestedSpeed.SetTo(SYS_Data.CMS.requestedSpeed.WorkingUnits, temp_data - SYS_Data.CMS.requestedSpeed.LargeInc);
				}
				else
				{
					SYS_Data.CMS.requestedSpeed.SetTo(SYS_Data.CMS.requestedSpeed.WorkingUnits, temp_data);
				}
		}

		private void activate_LeftButton()
		{
			// Decrease Speed Requested
			MENU_Base.LeftArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
				// Fine step of SmallInc with no snapping, kept in the current working units.
				SYS_Data.CMS.requestedSpeed.SetTo( SYS_Data.CMS.requestedSpeed.WorkingUnits,
				SYS_Data.CMS.requestedSpeed.BaseValue - SYS_Data.CMS.requestedSpeed.SmallInc);
		}

		private void activate_RightButton()
		{
			// Increase Speed Requested
			MENU_Base.RightArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
				SYS_Data.CMS.requestedSpeed.SetTo( SYS_Data.CMS.requestedSpeed.WorkingUnits,
				SYS_Data.CMS.requestedSpeed.BaseValue + SYS_Data.CMS.requestedSpeed.SmallInc);
		}
		
		public void initialise()
		{
			// Locked 4WD gives a percent balance built from the load limits. Any other
			// transmission gives a revsps-based balance shown in the configured speed units.
			if (SYS_Data.DState.PC_TransmissionType == TRANSMISSIONS.Locked_4WD)
			{
				SYS_Data.CMS.requestedBalance = new SYS_Unit(UNITS_TYPE.percent,
										  UNITS_TYPE.percent,
										  0,
										  0,
										  SYS_Config.BalanceLoadMax,
										  SYS_Config.BalanceLoadMin,
										  SYS_Config.BalanceLoadSmallInc,
										  SYS_Config.BalanceLoadLargeInc,
										  SYS_Config.BalanceLoadSmallInc,
										  SYS_Config.BalanceLoadLargeInc,
										  RESOLUTION_TYPE.fine );
			}
			else
			{
				SYS_Data.CMS.requestedBalance = new SYS_Unit(UNITS_TYPE.revsps,
										  SYS_Config.SpeedUnits,
										  0,
										  1,
										  SYS_Config.BalanceSpeedMax,
										  SYS_Config.BalanceSpeedMin,
										  SYS_Config.BalanceSpeedSmallInc,
										  SYS_Config.BalanceSpeedLargeInc,
										  SYS_Config.BalanceSpeedSmallInc,
										  SYS_Config.BalanceSpeedLargeInc,
										  RESOLUTION_TYPE.fine );
			}
		}
	}
}
