/*
 * Handles the Graph Clear confirmation. Yes works in two steps, held in
 * menuGraph_Clear.yesButtonActive: the first press arms it and shows the Yes-up image. The second
 * press shows Yes-down, sets GraphClearRequested and returns to the main menu. No and Back return
 * to the main menu without setting it. Space acts as Yes and Return as Back; only a tap reaches
 * No.
 */
#region --- USING ---
using System.Drawing;
using System.Windows.Forms;
#endregion

namespace CommandModule
{
	// Graph Clear Confirmation Events: the first Yes arms the button, the second clears the graph.
	class EVENT_Graph_Clear : EVENT_Base
	{
		#region --- FUNCTIONS ---
		// Constructor
		public EVENT_Graph_Clear(SYS_Display DSP)
		{
			this.DSP = DSP;
		}

		public override void KeyUp(object sender, KeyEventArgs e)
		{
		}

		public override void KeyDown(object sender, KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Return:
					activate_BackButton();
					e.Handled = true;
					break;
				case Keys.Space:
					activate_YesButton();
					e.Handled = true;
					break;
			}
		}

		public void MouseClick(object sender, MouseEventArgs e)
		{
			switch (((PictureBox)sender).Name)
			{
				case "Button_Back":
					activate_BackButton();
					break;
				case "Button_Snap":
					MENU_Base.snapButtonPressed();
					break;
				case "Button_Yes":
					activate_YesButton();
					break;
				case "Button_No":
					activate_NoButton();
					break;
			}
		}

		private void activate_YesButton()
		{
			if (DSP.currentMenu == DSP.menuGraph_Clear)
			{
				PictureBox pb_Yes = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_Yes"]];
				// The old image is disposed on both branches, since each branch assigns a new one.
				pb_Yes.Image.Dispose();
				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
				if (!DSP.menuGraph_Clear.yesButtonActive)
				{
					DSP.menuGraph_Clear.yesButtonActive = true;
					pb_Yes.Image = SYS_Display.imageResource("PIC_BUTTON_GraphClear_Yes_UP");
				}
				else
				{
					pb_Yes.Image = SYS_Display.imageResource("PIC_BUTTON_GraphClear_Yes_DOWN");
					// Refresh shows the pressed image before the switch to the main menu.
					pb_Yes.Refresh();
					SYS_Data.CMS.requestedMode.GraphClearRequested = 3;
					DSP.currentMenu.activateMenu(DSP.menuMain);
				}
			}
		}

		private void activate_NoButton()
		{
			if (DSP.currentMenu == DSP.menuGraph_Clear)
			{
				PictureBox pb_No = (PictureBox)DSP.mainForm.Controls[DSP.currentMenu.controlMatrix["Button_No"]];
				pb_No.Image.Dispose();
				pb_No.Image = SYS_Display.imageResource("PIC_BUTTON_GraphClear_No_DOWN");
				pb_No.Refresh();
				Sound.Play(Sound.WAV_KeyPress1, PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME);
				DSP.currentMenu.activateMenu(DSP.menuMain);
			}
		}

		private void activate_BackButton()
		{
			// Back needs no arming; yesButtonActive is left as it is.
			if (DSP.currentMenu == DSP.menuGraph_Clear)
			{
				DSP.currentMenu.setBackButton(true);
				DSP.currentMenu.activateMenu(DSP.menuMain);
			}
		}
		#endregion
	}
}
