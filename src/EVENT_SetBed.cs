/*
 * Handles input for the bed-setting screen. It drives the wheelbase by writing a target into
 * SYS_Data.DState.BED_RequestedPosition and a mode into
 * SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested. Pressing Shorten, Lengthen or Go, by key or
 * on-screen button, starts a move toward the minimum bed length, the maximum bed length or the
 * stored PC_TargetPosition. Releasing it sets the mode back to Update_Disabled. A move starts only
 * from Update_Disabled, so a press while another move is active is ignored. Up and Down keys
 * request continuous updates, Left and Right single-shot ones, and the on-screen buttons always
 * request continuous.
 */
#region --- USING ---
using System;
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace CommandModule
{
	// Prompts for Speed at which to Set the Bed
	class EVENT_SetBed : EVENT_Base
	{
		public EVENT_SetBed(SYS_Display DSP)
		{
			this.DSP = DSP;
		}

		/// <summary>
		/// Releasing any key, listed or not, ends the wheelbase request; only the listed keys are
		/// also marked Handled.
		/// </summary>
		public override void KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Up:		up_ShortenButton();		e.Handled = true;	break;
				case Keys.Left:		up_ShortenButton();		e.Handled = true;	break;
				case Keys.Down:		up_LengthenButton();	e.Handled = true;	break;
				case Keys.Right:	up_LengthenButton();	e.Handled = true;	break;
				case Keys.Execute:	up_GoButton();			e.Handled = true;	break;
				
				default: SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled; break;
			}
		}

		/// <summary>
		/// Keyboard auto-repeat sends repeated KeyDown events while a key is held. Once the first
		/// event has set a mode other than Update_Disabled, the idle checks in the down_ methods
		/// make the repeats do nothing.
		/// </summary>
		public override void KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:	activate_BackButton();	e.Handled = true;	break;
				case Keys.Up:		down_ShortenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Continuous);		e.Handled = true;	break;
				case Keys.Left:		down_ShortenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_SingleShot);		e.Handled = true;	break;
				case Keys.Down:		down_LengthenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Continuous);	e.Handled = true;	break;
				case Keys.Right:	down_LengthenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_SingleShot);	e.Handled = true;	break;

				// Go from the keyboard is ignored when SYS_Config.Model_PDA is 1, though the key
				// is still marked Handled.
				case Keys.Execute:	if (SYS_Config.Model_PDA != 1) down_GoButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Continuous);	e.Handled = true;	break;
				case Keys.Select:	// GREEN key - Do nothing
				case Keys.Print:	e.Handled = true; break;
			}
		}

		/// <summary>
		/// Only Back and Snap act on click; the movement buttons are driven by MouseDown and
		/// MouseUp so that they act while held.
		/// </summary>
		public void MouseClick(object sender, System.EventArgs e)
		{
			PictureBox button = (PictureBox)sender;
			switch (button.Name)
			{
				case "Button_Back":
					activate_BackButton();
					break;

				case "Button_Snap":		MENU_Base.snapButtonPressed();	break;
			}
		}

		public void MouseDown(object sender, System.EventArgs e)
		{
			PictureBox button = (PictureBox)sender;
			switch (button.Name)
			{
				case "Button_Shorten":		down_ShortenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Continuous);		break;
				case "Button_Lengthen":		down_LengthenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Continuous);	break;
				case "Button_Go":			down_GoButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Continuous);			break;
			}
		}

		/// <summary>
		/// Releasing the mouse over any control, named here or not, ends the wheelbase request,
		/// just as the key-up handler does.
		/// </summary>
		public void MouseUp(object sender, System.EventArgs e)
		{
			PictureBox button = (PictureBox)sender;
			switch (button.Name)
			{
				case "Button_Shorten":		up_ShortenButton();		break;
				case "Button_Lengthen":		up_LengthenButton();	break;
				case "Button_Go":			up_GoButton();			break;
				
				default:	SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled;	break;
			}
		}

		/// <summary>
		/// The update request is cleared before leaving, so no move is left requested when the main
		/// menu takes over.
		/// </summary>
		private void activate_BackButton()
		{
			if (DSP.currentMenu == DSP.menuSetBed)
			{
				SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled;
				DSP.currentMenu.setBackButton(true);
				DSP.currentMenu.activateMenu(DSP.menuMain);
			}
		}
		
		/// <summary>
		/// Shortening is refused when the bed reports Below its range; Within or Above allow it.
		/// </summary>
		private void down_ShortenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode mode)
		{
			if (DSP.currentMenu == DSP.menuSetBed)
			{
				// Only if within range
				if (SYS_Data.DState.BED_CurrentPosition_OutOfRange == SYS_DynoState.OutOfRangeStates.Within || SYS_Data.DState.BED_CurrentPosition_OutOfRange == SYS_DynoState.OutOfRangeStates.Above)
				{
					// Only if IDLE
					if (SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled)
					{
						// Set
						SYS_Data.DState.BED_RequestedPosition = SYS_Config.BedLength_Min;
						// The target is written before the mode, so the requested position is
						// already in place when the mode leaves Update_Disabled.
						SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = mode;

						// Images
						((PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Shorten"]]).Image.Dispose();
						((PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Shorten"]]).Image = SYS_Display.imageResource("PIC_BUTTON_Shorten_DOWN");

						Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
					}
				}
			}
		}
		
		private void up_ShortenButton() { SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled; }

		/// <summary>
		/// Mirror of down_ShortenButton: refused when the bed reports Above its range, and the
		/// target is BedLength_Max.
		/// </summary>
		private void down_LengthenButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode mode)
		{
			if (DSP.currentMenu == DSP.menuSetBed)
			{
				// Only if within range
				if (SYS_Data.DState.BED_CurrentPosition_OutOfRange == SYS_DynoState.OutOfRangeStates.Within || SYS_Data.DState.BED_CurrentPosition_OutOfRange == SYS_DynoState.OutOfRangeStates.Below)
				{
					// Only if IDLE
					if (SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled)
					{
						// Set
						SYS_Data.DState.BED_RequestedPosition = SYS_Config.BedLength_Max;
						SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = mode;
						
						// Images
						((PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Lengthen"]]).Image.Dispose();
						((PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Lengthen"]]).Image = SYS_Display.imageResource("PIC_BUTTON_Lengthen_DOWN");

						Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
					}
				}
			}
		}

		/// <summary>
		/// All three up_ methods only clear the request, so which button is released makes no
		/// difference.
		/// </summary>
		private void up_LengthenButton() { SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled; }

		/// <summary>
		/// A PC_TargetPosition of 0 counts as no stored position, so Go does nothing until one is
		/// set, and also nothing while any move is active.
		/// </summary>
		private void down_GoButton(SYS_ModeUnit.SYS_WheelbaseUpdateMode mode)
		{
			// Make sure the remembered position has been set, 
			// or the wheelbase currently moving!
			if (DSP.currentMenu == DSP.menuSetBed && SYS_Data.DState.PC_TargetPosition != 0 && SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested == SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled)
			{
				// Set 
				SYS_Data.DState.BED_RequestedPosition = SYS_Data.DState.PC_TargetPosition;
				SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = mode;

				// Images
				((PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Go"]]).Image.Dispose();
				((PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Go"]]).Image = SYS_Display.imageResource("PIC_BUTTON_Go_DOWN");

				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_FILENAME | PlaySoundFlags.SND_ASYNC);
			}

        }

		private void up_GoButton() { SYS_Data.CMS.requestedMode.WheelbaseUpdateRequested = SYS_ModeUnit.SYS_WheelbaseUpdateMode.Update_Disabled; }
	}
}
