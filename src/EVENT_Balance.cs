/*
 * Handles keyboard and on-screen button input for the balance screen, changing the shared
 * requested balance value in SYS_Data.CMS.requestedBalance. Up and Down snap the value to
 * multiples of LargeInc. Left and Right step it by SmallInc. Every change goes through SetTo with
 * the value's own WorkingUnits. Return or the back button raises the manual balance request and
 * returns to the menu shown before. Each arrow action also reloads its arrow state timer in
 * MENU_Base and plays the key-press sound.
 */
#region --- USING ---
using System;
using System.Windows.Forms;
#endregion

namespace CommandModule
{
	// "Balance" has OH Speed Units
	class EVENT_Balance : EVENT_Base
	{
		public EVENT_Balance(SYS_Display DSP)
		{
			this.DSP = DSP;
		}

		public override void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up:			break;
				case Keys.Down:			break;
				case Keys.Left:			break;
				case Keys.Right:		break;
			}
		}

		/// <summary>
		/// Return and the four arrows are marked Handled so the form does not process them further;
		/// any other key passes through untouched.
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
			}
		}

		/// <summary>
		/// Meant for PictureBox controls: sender is cast to PictureBox and the action is chosen by
		/// the control's Name, so a sender of another type throws InvalidCastException and an
		/// unlisted name does nothing.
		/// </summary>
		public void MouseClick(object sender, System.EventArgs e)
		{
			PictureBox button = (PictureBox)sender;
			switch (button.Name)
			{
				case "Button_Back":		activate_BackButton();		break;
				case "Button_Up":		activate_UpButton();		break;
				case "Button_Down":		activate_DownButton();		break;
				case "Button_Left":		activate_LeftButton();		break;
				case "Button_Right":	activate_RightButton();		break;

				case "Button_Snap":		MENU_Base.snapButtonPressed();	break;
			}
		}

		private void activate_BackButton()
		{
			// The action only runs while the balance menu is the one shown.
			if (DSP.currentMenu == DSP.menuBalance)
			{
				DSP.currentMenu.setBackButton(true);

				// Requested Manual Balance State
				SYS_Data.CMS.requestedMode.ManualBalanceRequested = true;

				// Goes back to lastMenu rather than a fixed menu, and only after the manual
				// balance request has been raised.
				DSP.currentMenu.activateMenu(DSP.lastMenu);
			}
		}

		/// <summary>
		/// Rounds up to the next multiple of LargeInc, or moves a whole LargeInc if already on one:
		/// with LargeInc 5, a value of 12 becomes 15 and a value of 15 becomes 20.
		/// </summary>
		private void activate_UpButton()
		{
			MENU_Base.UpArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			// The flags tell PlaySound to treat the first argument as a file name and to return
			// without waiting for the sound to finish.
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

			// Increase to next '5'
			double Next = Math.Ceiling(SYS_Data.CMS.requestedBalance.BaseValue / SYS_Data.CMS.requestedBalance.LargeInc) * SYS_Data.CMS.requestedBalance.LargeInc;

			// On line increase to next '5'
			if (SYS_Data.CMS.requestedBalance.BaseValue == Next)
				SYS_Data.CMS.requestedBalance.SetTo(SYS_Data.CMS.requestedBalance.WorkingUnits, Next + (SYS_Data.CMS.requestedBalance.LargeInc));
            
            // Adjust to next '5'
			else
				SYS_Data.CMS.requestedBalance.SetTo(SYS_Data.CMS.requestedBalance.WorkingUnits, Next);
		}

		/// <summary>
		/// Mirror of the Up action using Math.Floor: with LargeInc 5, a value of 12 becomes 10 and
		/// a value of 10 becomes 5.
		/// </summary>
		private void activate_DownButton()
		{
			MENU_Base.DownArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);

			// Decrease to next '5'
			double Next = Math.Floor(SYS_Data.CMS.requestedBalance.BaseValue / SYS_Data.CMS.requestedBalance.LargeInc) * SYS_Data.CMS.requestedBalance.LargeInc;

			// On line decrease to next '5'
			if (SYS_Data.CMS.requestedBalance.BaseValue == Next)
				SYS_Data.CMS.requestedBalance.SetTo(SYS_Data.CMS.requestedBalance.WorkingUnits, Next - (SYS_Data.CMS.requestedBalance.LargeInc));
			// Adjust to next '5'
			else
				SYS_Data.CMS.requestedBalance.SetTo(SYS_Data.CMS.requestedBalance.WorkingUnits, Next);
		}

		private void activate_LeftButton()
		{
			MENU_Base.LeftArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
			// Steps down by SmallInc from the current value, with no snapping to a multiple.
			SYS_Data.CMS.requestedBalance.SetTo(SYS_Data.CMS.requestedBalance.WorkingUnits, SYS_Data.CMS.requestedBalance.BaseValue - (SYS_Data.CMS.requestedBalance.SmallInc));
		}

		private void activate_RightButton()
		{
			MENU_Base.RightArrowStateTimer = MENU_Base.BUTTON_TIMER_Reload;
			Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
			// Steps up by SmallInc; no range check is made here, and the result is passed to SetTo
			// as is.
			SYS_Data.CMS.requestedBalance.SetTo(SYS_Data.CMS.requestedBalance.WorkingUnits, SYS_Data.CMS.requestedBalance.BaseValue + (SYS_Data.CMS.requestedBalance.SmallInc));
		}
	}
}
