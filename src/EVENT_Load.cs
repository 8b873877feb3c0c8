/*
 * Handles input for the load screen, where the shared requested load in SYS_Data.CMS.requestedLoad
 * is stepped with the arrows and the user can move on to the balance screen. Up and Down snap
 * BaseValue to multiples of LargeInc. Left and Right add or subtract SmallInc. Each of these
 * writes BaseValue directly. Return or the back button goes back to the main menu. initialise
 * builds the requested balance unit for the current transmission type and zeroes the requested
 * load, setting up the values both screens adjust.
 */
#region --- USING ---
using System;
using System.Drawing;
using System.Windows.Forms;
#endregion

// Homogeneous Load is only present on 2WD systems (RWD/FWD)
// The homogeneous load will be set to the value of the PowerBrake reading for AWD systems
namespace CommandModule
{
	// "Load" has KPH Speed Units
	class EVENT_Load : EVENT_Base
	{
		public EVENT_Load(SYS_Display DSP)
		{
			this.DSP = DSP;
		}

		public override void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up:		break;
				case Keys.Down:		break;
				case Keys.Left:		break;
				case Keys.Right:	break;
			}
		}

		/// <summary>
		/// Execute opens the balance screen only when SYS_Config.IsA4wdBed is set, but is marked
		/// Handled either way; Select falls through to Print, so both are swallowed with no action.
		/// </summary>
		public override void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:	activate_BackButton();		e.Handled = true;	break;
				case Keys.Up:		activate_UpButton();		e.Handled = true;	break;
				case Keys.Down:		activate_DownButton();		e.Handled = true;	break;
				case Keys.Left:		activate_LeftButton();		e.Handled = true;	break;
				case Keys.Right:	activate_RightButton();		e.Handled = true;	break;

				case Keys.Execute:	if (SYS_Config.IsA4wdBed) activate_BalanceButton();	e.Handled = true;	break;
				case Keys.Select:	// GREEN key - Do nothing
				case Keys.Print:	e.Handled = true; break;
			}
		}

		/// <summary>
		/// Same name-based dispatch as the balance screen: sender must be a PictureBox, and
		/// Button_Balance opens the balance screen directly.
		/// </summary>
		public void MouseClick(object sender, System.EventArgs e)
		{
			PictureBox button = (PictureBox)sender;
			switch (button.Name)
			{
				case "Button_Back":			activate_BackButton();		break;
				case "Button_Balance":		activate_BalanceButton();	break;
				case "Button_Up":			activate_UpButton();		break;
				case "Button_Down":			activate_DownButton();		break;
				case "Button_Left":			activate_LeftButton();		break;
				case "Button_Right":		activate_RightButton();		break;

				case "Button_Snap":			MENU_Base.snapButtonPressed();	break;
			}
		}

		private void activate_BackButton()
		{
			if (DSP.currentMenu == DSP.menuLoad)
			{
				DSP.currentMenu.setBackButton(true);
				// Back from the load screen always goes to the main menu.
				DSP.currentMenu.activateMenu(DSP.menuMain);
			}
		}

		private void activate_BalanceButton()
		{
			// controlMatrix maps a control name to its index in mainForm.Controls, so the lookup
			// below depends on the current menu having added its controls in that order.
			if (DSP.currentMenu == DSP.menuLoad)
			{
				// Images
				PictureBox press = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Balance"]];
				// The old image is disposed before it is replaced, so its resources are freed at
				// once rather than left to the garbage collector.
				press.Image.Dispose();
				press.Image = SYS_Display.imageResource("PIC_BUTTON_Balance_DOWN");
				// Refresh repaints the control immediately, so the pressed image is drawn before
				// activateMenu changes the screen.
				press.Refresh();

				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
				DSP.currentMenu.activateMenu(DSP.menuBalance);
			}
		}

		/// <summary>
		/// Same snapping as the balance screen but written straight to BaseValue: with LargeInc 5,
		/// a value of 7 becomes 10 and a value of 10 becomes 15.
		/// </summary>
		private void activate_UpButton()
		{
			MENU_Base.UpArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

			// Increase to next '5'
			double Next = Math.Ceiling(SYS_Data.CMS.requestedLoad.BaseValue / SYS_Data.CMS.requestedLoad.LargeInc) * SYS_Data.CMS.requestedLoad.LargeInc;

			// On line increase to next '5'
			if (SYS_Data.CMS.requestedLoad.BaseValue == Next) SYS_Data.CMS.requestedLoad.BaseValue = Next + (SYS_Data.CMS.requestedLoad.LargeInc);
			// Adjust to next '5'
			else SYS_Data.CMS.requestedLoad.BaseValue = Next;
		}

		/// <summary>
		/// Floor version of the Up action: with LargeInc 5, a value of 7 becomes 5 and a value of 5
		/// becomes 0.
		/// </summary>
		private void activate_DownButton()
		{
			MENU_Base.DownArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

			// Decrease to next '5'
			double Next = Math.Floor(SYS_Data.CMS.requestedLoad.BaseValue / SYS_Data.CMS.requestedLoad.LargeInc) * SYS_Data.CMS.requestedLoad.LargeInc;

			// On line decrease to next '5'
			if (SYS_Data.CMS.requestedLoad.BaseValue == Next) SYS_Data.CMS.requestedLoad.BaseValue = Next - (SYS_Data.CMS.requestedLoad.LargeInc);
			// Adjust to next '5'
			else SYS_Data.CMS.requestedLoad.BaseValue = Next;
		}

		private void activate_LeftButton()
		{
			MENU_Base.LeftArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
			// BaseValue is changed in place by SmallInc; this method makes no range check.
			SYS_Data.CMS.requestedLoad.BaseValue -= SYS_Data.CMS.requestedLoad.SmallInc;
		}

		private void activate_RightButton()
		{
			MENU_Base.RightArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
			SYS_Data.CMS.requestedLoad.BaseValue += SYS_Data.CMS.requestedLoad.SmallInc;
		}

		/// <summary>
		/// The transmission type picks the balance unit. A locked 4WD drive gets a percent value
		/// built from the BalanceLoad limits and increments. Any other drive gets a revsps value
		/// shown in SYS_Config.SpeedUnits and built from the BalanceSpeed settings.
		/// </summary>
		public void initialise()
		{
			// BALANCE Arrows
			if (SYS_Data.DState.PC_TransmissionType == TRANSMISSIONS.Locked_4WD)
			{
				SYS_Data.CMS.requestedBalance = new SYS_Unit(UNITS_TYPE.percent, UNITS_TYPE.percent, 0, 0,
															SYS_Config.BalanceLoadMax, SYS_Config.BalanceLoadMin, 
															SYS_Config.BalanceLoadSmallInc, SYS_Config.BalanceLoadLargeInc, 
															SYS_Config.BalanceLoadSmallInc, SYS_Config.BalanceLoadLargeInc, 
															RESOLUTION_TYPE.fine);
			}
			else
			{
				SYS_Data.CMS.requestedBalance = new SYS_Unit(UNITS_TYPE.revsps, SYS_Config.SpeedUnits, 0, 1,
															SYS_Config.BalanceSpeedMax, SYS_Config.BalanceSpeedMin, 
															SYS_Config.BalanceSpeedSmallInc, SYS_Config.BalanceSpeedLargeInc, 
															SYS_Config.BalanceSpeedSmallInc, SYS_Config.BalanceSpeedLargeInc, 
															RESOLUTION_TYPE.fine);
			}

			// Default Load SpeedBrake setting of 0
			SYS_Data.CMS.requestedLoad.BaseValue = 0;
		}
	}
}
