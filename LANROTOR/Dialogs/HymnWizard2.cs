using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LANROTOR.Recordsets;
using RENVATRA;
using RENVATRA.Recordsets;
using RENVATRA.Dialogs;
using RENVATRA.Dialogs.Html;

namespace LANROTOR.Dialogs
{
	public sealed class HymnWizard2 : LANROTORWizardBase
	{
		/// <summary>
		/// Set only when the constructor appended a new hymn; OnClosed uses it to choose between
		/// Delete and Revert on cancel.
		/// </summary>
		bool deleteOnCancel;
		IDataSource data;
		Hymn hymn;
		/// <summary>
		/// Tab that was last shown. tabWizard_SelectedIndexChanged keeps it current, and OnNext
		/// saves this tab before moving.
		/// </summary>
		int index;
		/// <summary>
		/// Stanza currently loaded into the tab 1 editors, or null when no stanza node is selected.
		/// SaveStanza writes into it.
		/// </summary>
		Stanza selectedStanza;
		/// <summary>
		/// Current item of comboGeneralStanzas. It is either a Stanza, the "All Stanzas" string, or
		/// null before the first selection. Anything that is not a Stanza makes the scripture text
		/// belong to the hymn.
		/// </summary>
		object generalSelectedStanza;
		/// <summary>
		/// Set by the Change buttons before the slicing tab is shown. Tab 4 uses it to decide which
		/// slice collection of the hymn receives the slices.
		/// </summary>
		LANROTOR.UsageServices.UsedTextMusic utmOfMusic;

		/// <summary>
		/// Passing no hymn makes the other constructor append a fresh hymn to the user hymnal.
		/// </summary>
		public HymnWizard2(IDataSource data)
			: this(data, null)
		{
		}

		public HymnWizard2(IDataSource data, Hymn hymn)
		{
			InitializeComponent();

			this.data = data;
			this.hymn = hymn;

			// A new hymn is appended to the user hymnal at once, so it must be deleted if the
			// wizard is cancelled.
			if (this.hymn == null)
			{
				this.hymn = data.Hymnals.User.Hymns.Append();
				// Starts with an empty name. SaveTab(0) later replaces it with the text typed into
				// textName.
				this.hymn.name = "";
				deleteOnCancel = true;
			}

			// Role.Empty is item 0, so the default selection means no role. Only roles that can
			// substitute a hymn are offered.
			comboRoles.Items.Add(Role.Empty);
			foreach (Role role in data.Roles)
			{
				if (role.canSubstituteHymn)
					comboRoles.Items.Add(role);
			}
			comboRoles.SelectedIndex = 0;

			// Fills the tune combo before the saved tune is searched for below, so the matching
			// TuneEx can be found.
			RelistTunes();

			// Adds one display string per KeySignature value. Index 0 is the text of the enum's
			// first value.
			foreach (KeySignature key in Enum.GetValues(typeof(KeySignature)))
			{
				comboKey.Items.Add(Globals.KeySignatureToString(key));
			}
			comboKey.SelectedIndex = 0;

			// A hymn passed in has its stored general properties loaded into the controls.
			if (!deleteOnCancel)
			{
				// A stored role can be one that cannot substitute a hymn. It is appended so that
				// the SelectedItem assignment finds it in the list.
				if (!comboRoles.Items.Contains(hymn.Role))
					comboRoles.Items.Add(hymn.Role);
				comboRoles.SelectedItem = hymn.Role;
				// Each TuneEx is compared with the stored tune, and the last match becomes the
				// selection. With no match, the selection set by RelistTunes stays.
				foreach (object item in comboTune.Items)
				{
					if (item is TuneEx && ((Tune)(TuneEx)item).Equals(hymn.Tune))
						comboTune.SelectedItem = item;
				}
				// The combo holds strings, so the stored key is converted to the same display text
				// before it is matched.
				comboKey.SelectedItem = Globals.KeySignatureToString(hymn.key);
				textMidiPath.Text = hymn.Midi;
				textTopics.Lines = hymn.topics;
				textScripture.Lines = hymn.scripture;
			}

			// Edits made through Edit My Tunes refresh the tune list. Relisting resets the combo
			// to item 0.
			foreach (Hymnal hymnal in this.data.Hymnals)
			{
				// This handler is subscribed on every hymnal, so tune edits in any of them relist
				// comboTune and lose the current tune choice.
				hymnal.Tunes.RecordsetUpdated += new EventHandler(TunesUpdated);
			}

			// Called directly because the first tab is already selected and no
			// SelectedIndexChanged fires for it.
			InitializeTab(0);
		}

		#region LANROTORWizardBase Members

		/// <summary>
		/// Every tab currently passes validation.
		/// </summary>
		bool ValidateTab(int index)
		{
			switch (index)
			{
				default:
					return true;
			}
		}
		
		/// <summary>
		/// Copies the controls of one tab into the hymn. Tabs 2 and 3 have no case, so leaving them
		/// saves nothing.
		/// </summary>
		void SaveTab(int index)
		{
			switch (index)
			{
				case 0:
					hymn.name = textName.Text;
					break;
				case 1:
					// Stanza edits are otherwise committed only when the tree selection changes,
					// so the stanza still being edited is saved here.
					SaveStanza();
					break;
				// Slices go to the melody or the setting, whichever image was loaded last, as
				// recorded in utmOfMusic by the Change buttons.
				case 4:
					// When utmOfMusic is neither Melody nor Setting1, no slices are saved. The two
					// views hold the same collection once tab 4 has been shown, so either property
					// gets that shared collection.
					if (utmOfMusic == LANROTOR.UsageServices.UsedTextMusic.Melody)
						hymn.MelodySliceCollection = musicStanzaView.MusicSliceCollection;
					else if (utmOfMusic == LANROTOR.UsageServices.UsedTextMusic.Setting1)
						hymn.SettingSliceCollection = musicSliceView.MusicSliceCollection;
					break;
				case 5:
					// Every item in comboRoles is a Role, including Role.Empty, so the cast holds
					// for any selection.
					hymn.Role = ((Role)comboRoles.SelectedItem);
					// The placeholder text, or text typed into the combo, is not a TuneEx and is
					// saved as no tune.
					if (comboTune.SelectedItem is TuneEx)
						hymn.Tune = (Tune)(TuneEx)comboTune.SelectedItem;
					else
						hymn.Tune = Tune.Empty;
					// The key combo holds the display strings from KeySignatureToString, so the
					// value is converted back from its text.
					hymn.key = Globals.StringToKeySignature(comboKey.SelectedItem.ToString());
					// The path text box is read-only. Its text comes only from the constructor or
					// from the Browse button.
					hymn.Midi = textMidiPath.Text;
					// One topic per line, as the label asks.
					hymn.topics = textTopics.Lines;
					// Stores the scripture box into whatever comboGeneralStanzas currently
					// selects: one stanza, or the hymn itself.
					SaveScripture();
					break;
				case 6:
					hymn.SetAuthors(authorsEditor.Authors);
					break;
				case 7:
					hymn.SetCopyrights(copyrightsEditor.Copyrights);
					break;
			}
		}

		/// <summary>
		/// Runs each time a tab is shown, so the lists on tabs 4 and 5 are rebuilt from
		/// hymn.Stanzas and reflect stanzas added or removed on tab 1.
		/// </summary>
		void InitializeTab(int index)
		{
			switch (index)
			{
				case 0:
					labelTitle.Text = "Welcome to the Lutheran Service Builder Hymn Wizard!";
					textName.Select();
					btnPrev.Enabled = false;
					// Next stays disabled until the hymn has a name; textName_TextChanged keeps
					// this current.
					btnNext.Enabled = textName.Text.Length > 0;
					FinishOnNext = false;
					break;
				case 1:
					// hymn.name was written by SaveTab(0) when Next left tab 0.
					labelTitle.Text = string.Format("How many Stanzas does \"{0}\" have?", hymn.name);
					btnPrev.Enabled = true;
					// A hymn needs at least one stanza before moving on.
					btnNext.Enabled = hymn.Stanzas.Count > 0;
					FinishOnNext = false;
					break;
				case 2:
					labelTitle.Text = string.Format("Do you have music for \"{0}\"?", hymn.name);
					// Both previews show whatever melody and setting the hymn currently stores.
					musicViewMelody.DisplayHymn(hymn, LANROTOR.UsageServices.UsedTextMusic.Melody);
					musicViewSetting.DisplayHymn(hymn, LANROTOR.UsageServices.UsedTextMusic.Setting1);
					btnPrev.Enabled = true;
					btnNext.Enabled = true;
					FinishOnNext = false;
					break;
				case 3:
					labelTitle.Text = string.Format("Slice music and identify lines of text.");
					btnPrev.Enabled = true;
					btnNext.Enabled = true;
					FinishOnNext = false;
					break;
				case 4:
					labelTitle.Text = string.Format("Assign Stanzas to lines of text.");
					// Both views share one slice collection from here on, so stanza assignments on
					// this tab change the slices made on tab 3.
					musicStanzaView.MusicSliceCollection = musicSliceView.MusicSliceCollection;
					// Cleared first so that stanzas removed since the last visit do not stay in
					// the list.
					listMusicStanzaStanzas.Items.Clear();
					foreach (Stanza stanza in hymn.Stanzas)
					{
						listMusicStanzaStanzas.Items.Add(stanza);
					}
					btnPrev.Enabled = true;
					btnNext.Enabled = true;
					FinishOnNext = false;
					break;
				case 5:
					labelTitle.Text = string.Format("General properties of \"{0}.\"", hymn.name);
					// Clearing resets the selection, so the SelectedIndex = 0 below raises the
					// combo handler. That handler stores the scripture for the previous choice and
					// then loads the hymn's own scripture.
					comboGeneralStanzas.Items.Clear();
					comboGeneralStanzas.Items.Add("All Stanzas");
					foreach (Stanza stanza in hymn.Stanzas)
					{
						comboGeneralStanzas.Items.Add(stanza);
					}
					comboGeneralStanzas.SelectedIndex = 0;
					btnPrev.Enabled = true;
					btnNext.Enabled = true;
					FinishOnNext = false;
					break;
				case 6:
					labelTitle.Text = string.Format("Who wrote, composed, translated, etc \"{0}\"?", hymn.name);
					// The editor gets the current authors, the stanzas and the valid credit types.
					// Next starts from the editor's validity, and authorsEditor_ValidityChanged
					// keeps it current afterwards.
					authorsEditor.Init(hymn.GetAuthors(), hymn.Stanzas.GetCollection(), Hymn.ValidCreditTypes, true);
					btnPrev.Enabled = true;
					btnNext.Enabled = authorsEditor.IsValid;
					FinishOnNext = false;
					break;
				case 7:
					labelTitle.Text = string.Format("Who holds the rights to \"{0}\"?", hymn.name);
					// Same pattern as the authors tab, with Package.User as the extra argument.
					copyrightsEditor.Init(hymn.GetCopyrights(), hymn.Stanzas.GetCollection(), Hymn.ValidCreditTypes, true, Package.User);
					btnPrev.Enabled = true;
					btnNext.Enabled = copyrightsEditor.IsValid;
					// Next on this last tab finishes the wizard.
					FinishOnNext = true;
					break;
			}
		}

		/// <summary>
		/// Fires for every selection change, including the jumps made by OnNext, OnPrev and the
		/// Change buttons.
		/// </summary>
		private void tabWizard_SelectedIndexChanged(object sender, EventArgs e)
		{
			// OnNext uses this to save the tab being left.
			index = tabWizard.SelectedIndex;
			InitializeTab(index);
		}

		/// <summary>
		/// Mirrors OnNext: Prev from tab 5 returns to tab 2, skipping the slicing tabs. Prev from
		/// any other tab moves back one.
		/// </summary>
		protected override void OnPrev()
		{
			// This local shadows the field. Prev saves nothing, so edits on the tab being left
			// survive only where that tab's handlers already wrote them into the hymn.
			int index = tabWizard.SelectedIndex;
			if (index == 5)
			{
				// jump back to step 2
				index = 2;
			}
			else
			{
				index -= 1;
			}
			tabWizard.SelectedIndex = index;
		}

		/// <summary>
		/// Only the tab left via Next is saved. From tab 2 Next skips to 5, so the slicing tabs 3
		/// and 4 are reached only by loading an image. Next on tab 4 returns to 2 so the other
		/// image (melody or setting) can be added.
		/// </summary>
		protected override void OnNext()
		{
			// ValidateTab currently returns true for every tab, so the save and the move always
			// happen.
			if (ValidateTab(index))
			{
				SaveTab(index);
				// Example: Next on tab 0 saves the name and shows tab 1. Next on tab 2 shows tab
				// 5. Next on tab 4 saves the slices and shows tab 2 again.
				int newIndex = tabWizard.SelectedIndex;
				if (newIndex == 2)
				{
					// jump forward to step 5
					newIndex = 5;
				}
				else if (newIndex == 4)
				{
					// jump back to step 2
					newIndex = 2;
				}
				else
				{
					newIndex += 1;
				}
				tabWizard.SelectedIndex = newIndex;
			}
		}

		/// <summary>
		/// btnNext is shared by all tabs, so it is changed only while the authors tab is shown.
		/// </summary>
		private void authorsEditor_ValidityChanged(object sender, EventArgs e)
		{
			if (tabWizard.SelectedTab == tabAuthors)
			{
				btnNext.Enabled = authorsEditor.IsValid;
			}
		}

		private void copyrightsEditor_ValidityChanged(object sender, EventArgs e)
		{
			if (tabWizard.SelectedTab == tabCopyrights)
			{
				btnNext.Enabled = copyrightsEditor.IsValid;
			}
		}

		/// <summary>
		/// Rebuilds the tune list from the placeholder text plus the unique tunes across all
		/// hymnals. Because the selection is reset to index 0, any tune chosen before is lost.
		/// </summary>
		private void RelistTunes()
		{
			comboTune.Items.Clear();
			comboTune.Items.Add("(Select a Tune)");
			comboTune.Items.AddRange(data.Hymnals.GetUniqueTunes());
			comboTune.SelectedIndex = 0;
		}

		private void TunesUpdated(object sender, EventArgs e)
		{
			RelistTunes();
		}

		private void textName_TextChanged(object sender, EventArgs e)
		{
			// Raised on every keystroke. A name made of spaces still counts as non-empty.
			btnNext.Enabled = textName.Text.Length > 0;
		}

		private void treeStanzas_SelectionChanged(object sender, EventArgs e)
		{
			// Commits edits to the previously selected stanza before the editors are loaded with
			// the new one, since selectedStanza still points at the old one.
			SaveStanza();

			// Only nodes whose Tag is a Stanza load the editors. Any other node, or no selection,
			// clears and disables them.
			INode node = treeStanzas.SelectedNode;
			if (node != null && node.Tag is Stanza)
			{
				selectedStanza = (Stanza)node.Tag;
				textStanzaName.Text = selectedStanza.name;
				textStanzaNumber.Text = selectedStanza.number;
				btnRemoveStanza.Enabled = true;
				htmlStanzaText.Enabled = true;
				htmlStanzaText.Html = selectedStanza.text;
			}
			else
			{
				selectedStanza = null;
				textStanzaName.Text = "";
				textStanzaNumber.Text = "";
				btnRemoveStanza.Enabled = false;
				htmlStanzaText.Enabled = false;
				htmlStanzaText.Html = "";
			}
		}

		/// <summary>
		/// Does nothing when no stanza is selected. This lets the tree selection and tab-save paths
		/// call it unconditionally.
		/// </summary>
		void SaveStanza()
		{
			if (selectedStanza != null)
			{
				selectedStanza.name = textStanzaName.Text;
				selectedStanza.number = textStanzaNumber.Text;
				selectedStanza.text = htmlStanzaText.Html;
			}
		}

		private void btnNewStanza_Click(object sender, EventArgs e)
		{
			// The stanza is appended to the hymn before it gets a name, so it exists even if the
			// naming loop runs long.
			Stanza stanza = hymn.Stanzas.Append();
			// Picks the lowest unused "Stanza N". With "Stanza 1" and "Stanza 3" present, the new
			// one is "Stanza 2" with number "2".
			int num = 1;
			while (StanzaExists("Stanza " + num))
				num++;
			stanza.name = "Stanza " + num;
			stanza.number = num.ToString();

			// The node is built from the stanza, and its Text is what StanzaExists compares.
			// textStanzaName_TextChanged keeps that Text in step with the stanza name.
			CustomNode node = new CustomNode(stanza);
			treeStanzas.Nodes.Add(node);
			// Selecting the node raises AfterSelect, which loads the new stanza into the editors.
			treeStanzas.SelectedNode = node;
			// This is always true right after an Append. The call mirrors the same check in
			// btnRemoveStanza_Click.
			btnNext.Enabled = hymn.Stanzas.Count > 0;
		}

		private void btnRemoveStanza_Click(object sender, EventArgs e)
		{
			if (selectedStanza != null)
			{
				// The tree node, the hymn's collection entry and the stanza record are handled in
				// that order, and then the stanza's Save is called.
				treeStanzas.SelectedNode.Remove();
				hymn.Stanzas.Remove(selectedStanza);
				selectedStanza.Save();
				// Cleared before the tree selection is cleared, so the selection handler's
				// SaveStanza does not write editor text back into the removed stanza.
				selectedStanza = null;
				treeStanzas.SelectedNode = null;
				btnNext.Enabled = hymn.Stanzas.Count > 0;
			}
		}

		/// <summary>
		/// Linear scan of the top-level nodes. The comparison is an exact, case-sensitive string
		/// match.
		/// </summary>
		bool StanzaExists(string name)
		{
			foreach (CustomNode node in treeStanzas.Nodes)
			{
				if (node.Text == name)
					return true;
			}
			return false;
		}

		#endregion

		private void upDownStanzaTextZoom_ValueChanged(object sender, EventArgs e)
		{
			// The control's range is 10 to 500 and its values are whole numbers, so the cast keeps
			// the value.
			htmlStanzaText.Zoom = (int)upDownStanzaTextZoom.Value;
		}

		/// <summary>
		/// The number is not written on each keystroke. SaveStanza stores it when the selection
		/// changes or the tab is saved.
		/// </summary>
		private void textStanzaNumber_TextChanged(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// The name is written to the stanza immediately, unlike the number and the text, which
		/// wait for SaveStanza.
		/// </summary>
		private void textStanzaName_TextChanged(object sender, EventArgs e)
		{
			if (selectedStanza != null)
			{
				selectedStanza.name = textStanzaName.Text;
				// Keeps the node text equal to the stanza name, which StanzaExists relies on.
				treeStanzas.SelectedNode.Text = textStanzaName.Text;
				labelTextOfStanza.Text = string.Format("Enter text of {0}:", selectedStanza.name);
			}
			else
				labelTextOfStanza.Text = "Enter text of Stanza:";
		}

		private void btnChangeMelody_Click(object sender, EventArgs e)
		{
			if (browseImageDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Records which hymn collection tab 4 saves the slices into; then the slicing tab
				// is shown directly.
				utmOfMusic = LANROTOR.UsageServices.UsedTextMusic.Melody;
				tabWizard.SelectedTab = tabMusicSlice;
				// The tab switch and utmOfMusic are set before loading. If the Bitmap constructor
				// rejects the file, both stay set and only the message appears.
				try { musicSliceView.Music = new Bitmap(browseImageDialog.FileName); }
				catch (ArgumentException) { MessageBox.Show("The selected file is not a valid image."); }
			}
		}

		private void btnChangeSetting_Click(object sender, EventArgs e)
		{
			if (browseImageDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				utmOfMusic = LANROTOR.UsageServices.UsedTextMusic.Setting1;
				tabWizard.SelectedTab = tabMusicSlice;
				// Same flow as the melody button, but the slices are marked for the setting.
				try { musicSliceView.Music = new Bitmap(browseImageDialog.FileName); }
				catch (ArgumentException) { MessageBox.Show("The selected file is not a valid image."); }
			}
		}

		private void upDownMusicSliceZoom_ValueChanged(object sender, EventArgs e)
		{
			musicSliceView.Zoom = (int)upDownMusicSliceZoom.Value;
		}

		/// <summary>
		/// Shows a stanza in the list only when every selected slice has that stanza. With stanzas
		/// A, A, A is selected; with A and B, or an unassigned slice, nothing is.
		/// </summary>
		private void musicStanzaView_SelectedIndicesChanged(object sender, EventArgs e)
		{
			int i;
			Guid id = Guid.Empty;
			// The indices point into MusicSliceCollection. Guid.Empty serves both as "mixed" and
			// as "unassigned", so either case clears the list selection.
			Collection<int> sel = musicStanzaView.SelectedIndices;
			if (sel.Count > 0)
			{
				listMusicStanzaStanzas.Enabled = true;
				id = musicStanzaView.MusicSliceCollection[sel[0]].stanzaID;
				for (i = 1; i < sel.Count; i++)
				{
					if (id != musicStanzaView.MusicSliceCollection[sel[i]].stanzaID)
					{
						id = Guid.Empty;
						break;
					}
				}
			}
			else
			{
				listMusicStanzaStanzas.Enabled = false;
			}

			if (id == Guid.Empty)
			{
				// A null selection is not a Stanza, so the list handler assigns nothing to the
				// slices.
				listMusicStanzaStanzas.SelectedItem = null;
			}
			else
			{
				// Setting SelectedIndex raises the list handler, which writes the same id back to
				// the selected slices and refreshes the preview.
				for (i = 0; i < listMusicStanzaStanzas.Items.Count; i++)
				{
					if (((Stanza)listMusicStanzaStanzas.Items[i]).id == id)
						listMusicStanzaStanzas.SelectedIndex = i;
				}
			}
		}

		/// <summary>
		/// Assigns the chosen stanza to every selected slice. When the slice handler reselects a
		/// stanza, this runs again and writes the same id.
		/// </summary>
		private void listMusicStanzaStanzas_SelectedIndexChanged(object sender, EventArgs e)
		{
			// A null selection or a non-Stanza item is ignored, which is how clearing the
			// selection avoids unassigning slices.
			object file = listMusicStanzaStanzas.SelectedItem;
			if (file is Stanza)
			{
				Collection<int> sel = musicStanzaView.SelectedIndices;
				foreach (int i in sel)
				{
					musicStanzaView.MusicSliceCollection[i].stanzaID = ((Stanza)file).id;
				}
				// The preview shows the stanza text as last saved into the Stanza object.
				htmlStanzaPreview.Html = ((Stanza)file).text;
			}
		}

		private void btnMidiBrowse_Click(object sender, EventArgs e)
		{
			if (browseMidiDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// The read-only path box and the player are both updated from the chosen file;
				// SaveTab(5) stores the box text.
				textMidiPath.Text = browseMidiDialog.FileName;
				midiPlayer.Path = browseMidiDialog.FileName;
			}
		}

		/// <summary>
		/// Saves the scripture of the previous choice before switching, since generalSelectedStanza
		/// still holds it. Index 0, "All Stanzas", edits the hymn's own scripture.
		/// </summary>
		private void comboGeneralStanzas_SelectedIndexChanged(object sender, EventArgs e)
		{
			SaveScripture();
			generalSelectedStanza = comboGeneralStanzas.SelectedItem;
			if (generalSelectedStanza is Stanza)
			{
				textScripture.Lines = ((Stanza)generalSelectedStanza).scripture;
			}
			else
			{
				textScripture.Lines = hymn.scripture;
			}
		}

		/// <summary>
		/// Writes textScripture.Lines into the chosen stanza, or into the hymn when the choice is
		/// the "All Stanzas" string or null.
		/// </summary>
		void SaveScripture()
		{
			if (generalSelectedStanza is Stanza)
			{
				((Stanza)generalSelectedStanza).scripture = textScripture.Lines;
			}
			else
			{
				hymn.scripture = textScripture.Lines;
			}
		}

		private void btnEditTunes_Click(object sender, EventArgs e)
		{
			// Edits the user hymnal's tunes modally. Any change reaches comboTune through the
			// RecordsetUpdated subscription made in the constructor.
			using (TunesDialog td = new TunesDialog(data.Hymnals.User.Tunes))
			{
				td.ShowDialog();
			}
		}

		protected override void OnFinish()
		{
			SaveTab(7);
			hymn.Save();
		}

		/// <summary>
		/// Cancel deletes a hymn this wizard created, or reverts one passed in. Save then stores
		/// that deletion or reversion.
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			// Only a cancelled close touches the hymn here. Otherwise the hymn keeps whatever
			// Finish or the tab saves wrote.
			if (this.DialogResult == DialogResult.Cancel)
			{
				if (deleteOnCancel)
				{
					hymn.Delete();
				}
				else
				{
					hymn.Revert();
				}
				hymn.Save();
			}
			base.OnClosed(e);
		}

		/// <summary>
		/// Disposes the designer components container when disposing, then defers to the base.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// The order of the tabs added to tabWizard fixes the indices 0 to 7 used by InitializeTab,
		/// SaveTab, OnNext and OnPrev. Reordering the tabs breaks those switches.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HymnWizard2));
			this.tabWelcome = new System.Windows.Forms.TabPage();
			this.label2 = new System.Windows.Forms.Label();
			this.textName = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.tabStanzaText = new System.Windows.Forms.TabPage();
			this.htmlStanzaText = new RENVATRA.Dialogs.Html.HtmlBox2();
			this.panelStanzaTextLeft = new System.Windows.Forms.Panel();
			this.treeStanzas = new StanzaTree();
			this.panelStanzaTextLeftBottom = new System.Windows.Forms.Panel();
			this.textStanzaNumber = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.textStanzaName = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.btnRemoveStanza = new System.Windows.Forms.Button();
			this.btnNewStanza = new System.Windows.Forms.Button();
			this.panelStanzaTextTop = new System.Windows.Forms.Panel();
			this.labelTextOfStanza = new System.Windows.Forms.Label();
			this.label26 = new System.Windows.Forms.Label();
			this.panelStanzaTextZoom = new System.Windows.Forms.Panel();
			this.upDownStanzaTextZoom = new CustomNumericUpDown();
			this.labelZoom = new System.Windows.Forms.Label();
			this.tabSelectMusic = new System.Windows.Forms.TabPage();
			this.groupPreviewSetting = new System.Windows.Forms.GroupBox();
			this.panelPreviewSetting = new System.Windows.Forms.Panel();
			this.musicViewSetting = new MusicView();
			this.btnChangeSetting = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.label6 = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.groupPreviewMelody = new System.Windows.Forms.GroupBox();
			this.panelPreviewMelody = new System.Windows.Forms.Panel();
			this.musicViewMelody = new MusicView();
			this.btnChangeMelody = new System.Windows.Forms.Button();
			this.tabMusicSlice = new System.Windows.Forms.TabPage();
			this.panelMusicSliceViewBorder = new System.Windows.Forms.Panel();
			this.musicSliceView = new MusicSliceView();
			this.panelMusicSliceTop = new System.Windows.Forms.Panel();
			this.labelMusicSliceInstructions = new System.Windows.Forms.Label();
			this.panelMusicSliceZoom = new System.Windows.Forms.Panel();
			this.upDownMusicSliceZoom = new CustomNumericUpDown();
			this.label10 = new System.Windows.Forms.Label();
			this.tabMusicStanza = new System.Windows.Forms.TabPage();
			this.splitMusicStanza = new RENVATRA.Dialogs.CustomSplitContainer();
			this.panelBorder = new System.Windows.Forms.Panel();
			this.musicStanzaView = new MusicStanzaView();
			this.labelMusicSlices = new System.Windows.Forms.Label();
			this.htmlStanzaPreview = new RENVATRA.Dialogs.Html.HtmlBox2();
			this.labelStanzaPreview = new System.Windows.Forms.Label();
			this.listMusicStanzaStanzas = new System.Windows.Forms.ListBox();
			this.labelStanzaList = new System.Windows.Forms.Label();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.groupTune = new System.Windows.Forms.GroupBox();
			this.btnEditTunes = new System.Windows.Forms.Button();
			this.btnMidiBrowse = new System.Windows.Forms.Button();
			this.midiPlayer = new MIDIPlayer();
			this.textMidiPath = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.comboKey = new System.Windows.Forms.ComboBox();
			this.label11 = new System.Windows.Forms.Label();
			this.comboTune = new System.Windows.Forms.ComboBox();
			this.label16 = new System.Windows.Forms.Label();
			this.comboRoles = new System.Windows.Forms.ComboBox();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.textTopics = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.comboGeneralStanzas = new System.Windows.Forms.ComboBox();
			this.label13 = new System.Windows.Forms.Label();
			this.textScripture = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.tabAuthors = new System.Windows.Forms.TabPage();
			this.authorsEditor = new LANROTOR.UITypeEditors.AuthorsEditor();
			this.tabCopyrights = new System.Windows.Forms.TabPage();
			this.copyrightsEditor = new LANROTOR.UITypeEditors.CopyrightsEditor();
			this.browseMidiDialog = new System.Windows.Forms.OpenFileDialog();
			this.browseImageDialog = new System.Windows.Forms.OpenFileDialog();
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).BeginInit();
			this.tabWizard.SuspendLayout();
			this.panelSpacer.SuspendLayout();
			this.panelWizardStepTitle.SuspendLayout();
			this.tabWelcome.SuspendLayout();
			this.tabStanzaText.SuspendLayout();
			this.panelStanzaTextLeft.SuspendLayout();
			this.panelStanzaTextLeftBottom.SuspendLayout();
			this.panelStanzaTextTop.SuspendLayout();
			this.panelStanzaTextZoom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownStanzaTextZoom)).BeginInit();
			this.tabSelectMusic.SuspendLayout();
			this.groupPreviewSetting.SuspendLayout();
			this.panelPreviewSetting.SuspendLayout();
			this.groupPreviewMelody.SuspendLayout();
			this.panelPreviewMelody.SuspendLayout();
			this.tabMusicSlice.SuspendLayout();
			this.panelMusicSliceViewBorder.SuspendLayout();
			this.panelMusicSliceTop.SuspendLayout();
			this.panelMusicSliceZoom.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownMusicSliceZoom)).BeginInit();
			this.tabMusicStanza.SuspendLayout();
			this.splitMusicStanza.Panel1.SuspendLayout();
			this.splitMusicStanza.Panel2.SuspendLayout();
			this.splitMusicStanza.SuspendLayout();
			this.panelBorder.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.groupTune.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.tabAuthors.SuspendLayout();
			this.tabCopyrights.SuspendLayout();
			this.SuspendLayout();
			// 
			// tabWizard
			// 
			this.tabWizard.Controls.Add(this.tabWelcome);
			this.tabWizard.Controls.Add(this.tabStanzaText);
			this.tabWizard.Controls.Add(this.tabSelectMusic);
			this.tabWizard.Controls.Add(this.tabMusicSlice);
			this.tabWizard.Controls.Add(this.tabMusicStanza);
			this.tabWizard.Controls.Add(this.tabGeneral);
			this.tabWizard.Controls.Add(this.tabAuthors);
			this.tabWizard.Controls.Add(this.tabCopyrights);
			this.tabWizard.TabIndex = 1;
			this.tabWizard.SelectedIndexChanged += new System.EventHandler(this.tabWizard_SelectedIndexChanged);
			// 
			// panelSpacer
			// 
			this.panelSpacer.TabIndex = 2;
			// 
			// panelWizardStepTitle
			// 
			this.panelWizardStepTitle.TabIndex = 0;
			// 
			// tabWelcome
			// 
			this.tabWelcome.Controls.Add(this.label2);
			this.tabWelcome.Controls.Add(this.textName);
			this.tabWelcome.Controls.Add(this.label12);
			this.tabWelcome.Controls.Add(this.label1);
			this.tabWelcome.Location = new System.Drawing.Point(4, 22);
			this.tabWelcome.Name = "tabWelcome";
			this.tabWelcome.Padding = new System.Windows.Forms.Padding(3);
			this.tabWelcome.Size = new System.Drawing.Size(510, 329);
			this.tabWelcome.TabIndex = 0;
			this.tabWelcome.Text = "Welcome";
			// 
			// label2
			// 
			this.label2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label2.Location = new System.Drawing.Point(13, 25);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(350, 42);
			this.label2.TabIndex = 1;
			this.label2.Text = "You will need to be prepared to enter information about the authors, composers, and copyright holders that are associated with this hymn.";
			// 
			// textName
			// 
			this.textName.Location = new System.Drawing.Point(13, 87);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(216, 20);
			this.textName.TabIndex = 3;
			this.textName.TextChanged += new System.EventHandler(this.textName_TextChanged);
			// 
			// label12
			// 
			this.label12.AutoSize = true;
			this.label12.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label12.Location = new System.Drawing.Point(13, 71);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(119, 13);
			this.label12.TabIndex = 2;
			this.label12.Text = "Name of the new hymn:";
			// 
			// label1
			// 
			this.label1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label1.Location = new System.Drawing.Point(13, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(464, 17);
			this.label1.TabIndex = 0;
			this.label1.Text = "The HymnWizard will help you add hymns to Lutheran Service Builder.";
			// 
			// tabStanzaText
			// 
			this.tabStanzaText.Controls.Add(this.htmlStanzaText);
			this.tabStanzaText.Controls.Add(this.panelStanzaTextLeft);
			this.tabStanzaText.Controls.Add(this.panelStanzaTextTop);
			this.tabStanzaText.Location = new System.Drawing.Point(4, 22);
			this.tabStanzaText.Name = "tabStanzaText";
			this.tabStanzaText.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabStanzaText.Size = new System.Drawing.Size(510, 329);
			this.tabStanzaText.TabIndex = 1;
			this.tabStanzaText.Text = "StanzaText";
			// 
			// htmlStanzaText
			// 
			this.htmlStanzaText.DisableTextSelection = false;
			this.htmlStanzaText.AutoScroll = true;
			this.htmlStanzaText.BackColor = System.Drawing.SystemColors.Window;
			this.htmlStanzaText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.htmlStanzaText.Cursor = System.Windows.Forms.Cursors.IBeam;
			this.htmlStanzaText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlStanzaText.Enabled = false;
			this.htmlStanzaText.FormatPaste = true;
			this.htmlStanzaText.IsContentCopyrighted = false;
			this.htmlStanzaText.Location = new System.Drawing.Point(220, 24);
			this.htmlStanzaText.Name = "htmlStanzaText";
			this.htmlStanzaText.ReadOnly = false;
			this.htmlStanzaText.Size = new System.Drawing.Size(287, 302);
			this.htmlStanzaText.TabIndex = 1;
			this.htmlStanzaText.TextPadding = 6;
			this.htmlStanzaText.Zoom = 100;
			// 
			// panelStanzaTextLeft
			// 
			this.panelStanzaTextLeft.Controls.Add(this.treeStanzas);
			this.panelStanzaTextLeft.Controls.Add(this.panelStanzaTextLeftBottom);
			this.panelStanzaTextLeft.Controls.Add(this.btnRemoveStanza);
			this.panelStanzaTextLeft.Controls.Add(this.btnNewStanza);
			this.panelStanzaTextLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelStanzaTextLeft.Location = new System.Drawing.Point(13, 24);
			this.panelStanzaTextLeft.Name = "panelStanzaTextLeft";
			this.panelStanzaTextLeft.Padding = new System.Windows.Forms.Padding(0, 0, 16, 0);
			this.panelStanzaTextLeft.Size = new System.Drawing.Size(207, 302);
			this.panelStanzaTextLeft.TabIndex = 0;
			// 
			// treeStanzas
			// 
			this.treeStanzas.AllowDrop = true;
			this.treeStanzas.AutoScroll = true;
			this.treeStanzas.BackColor = System.Drawing.Color.White;
			this.treeStanzas.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeStanzas.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeStanzas.Drawing = RENVATRA.Dialogs.CustomDrawing.Default;
			this.treeStanzas.EnableDrag = false;
			this.treeStanzas.ForeColor = System.Drawing.Color.Black;
			this.treeStanzas.LabelEdit = false;
			this.treeStanzas.Location = new System.Drawing.Point(0, 0);
			this.treeStanzas.Name = "treeStanzas";
			this.treeStanzas.OwnerDraw = false;
			this.treeStanzas.Size = new System.Drawing.Size(124, 131);
			this.treeStanzas.TabIndex = 0;
			this.treeStanzas.AfterSelect += new System.EventHandler(this.treeStanzas_SelectionChanged);
			// 
			// panelStanzaTextLeftBottom
			// 
			this.panelStanzaTextLeftBottom.Controls.Add(this.textStanzaNumber);
			this.panelStanzaTextLeftBottom.Controls.Add(this.label18);
			this.panelStanzaTextLeftBottom.Controls.Add(this.textStanzaName);
			this.panelStanzaTextLeftBottom.Controls.Add(this.label8);
			this.panelStanzaTextLeftBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelStanzaTextLeftBottom.Location = new System.Drawing.Point(0, 131);
			this.panelStanzaTextLeftBottom.Name = "panelStanzaTextLeftBottom";
			this.panelStanzaTextLeftBottom.Size = new System.Drawing.Size(191, 171);
			this.panelStanzaTextLeftBottom.TabIndex = 3;
			// 
			// textStanzaNumber
			// 
			this.textStanzaNumber.Location = new System.Drawing.Point(88, 6);
			this.textStanzaNumber.Name = "textStanzaNumber";
			this.textStanzaNumber.Size = new System.Drawing.Size(103, 20);
			this.textStanzaNumber.TabIndex = 1;
			this.textStanzaNumber.TextChanged += new System.EventHandler(this.textStanzaNumber_TextChanged);
			// 
			// label18
			// 
			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(-1, 9);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(83, 13);
			this.label18.TabIndex = 0;
			this.label18.Text = "Stanza Number:";
			// 
			// textStanzaName
			// 
			this.textStanzaName.Location = new System.Drawing.Point(88, 32);
			this.textStanzaName.Name = "textStanzaName";
			this.textStanzaName.Size = new System.Drawing.Size(103, 20);
			this.textStanzaName.TabIndex = 3;
			this.textStanzaName.TextChanged += new System.EventHandler(this.textStanzaName_TextChanged);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(-1, 35);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(74, 13);
			this.label8.TabIndex = 2;
			this.label8.Text = "Stanza Name:";
			// 
			// btnRemoveStanza
			// 
			this.btnRemoveStanza.Enabled = false;
			this.btnRemoveStanza.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnRemoveStanza.Location = new System.Drawing.Point(127, 24);
			this.btnRemoveStanza.Name = "btnRemoveStanza";
			this.btnRemoveStanza.Size = new System.Drawing.Size(66, 23);
			this.btnRemoveStanza.TabIndex = 2;
			this.btnRemoveStanza.Text = "Remove";
			this.btnRemoveStanza.Click += new System.EventHandler(this.btnRemoveStanza_Click);
			// 
			// btnNewStanza
			// 
			this.btnNewStanza.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnNewStanza.Location = new System.Drawing.Point(127, 0);
			this.btnNewStanza.Name = "btnNewStanza";
			this.btnNewStanza.Size = new System.Drawing.Size(66, 23);
			this.btnNewStanza.TabIndex = 1;
			this.btnNewStanza.Text = "New";
			this.btnNewStanza.Click += new System.EventHandler(this.btnNewStanza_Click);
			// 
			// panelStanzaTextTop
			// 
			this.panelStanzaTextTop.Controls.Add(this.labelTextOfStanza);
			this.panelStanzaTextTop.Controls.Add(this.label26);
			this.panelStanzaTextTop.Controls.Add(this.panelStanzaTextZoom);
			this.panelStanzaTextTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelStanzaTextTop.Location = new System.Drawing.Point(13, 3);
			this.panelStanzaTextTop.Name = "panelStanzaTextTop";
			this.panelStanzaTextTop.Size = new System.Drawing.Size(494, 21);
			this.panelStanzaTextTop.TabIndex = 0;
			// 
			// labelTextOfStanza
			// 
			this.labelTextOfStanza.AutoSize = true;
			this.labelTextOfStanza.Location = new System.Drawing.Point(203, 7);
			this.labelTextOfStanza.Name = "labelTextOfStanza";
			this.labelTextOfStanza.Size = new System.Drawing.Size(101, 13);
			this.labelTextOfStanza.TabIndex = 1;
			this.labelTextOfStanza.Text = "Enter text of stanza:";
			// 
			// label26
			// 
			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(0, 7);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(48, 13);
			this.label26.TabIndex = 0;
			this.label26.Text = "Stanzas:";
			// 
			// panelStanzaTextZoom
			// 
			this.panelStanzaTextZoom.Controls.Add(this.upDownStanzaTextZoom);
			this.panelStanzaTextZoom.Controls.Add(this.labelZoom);
			this.panelStanzaTextZoom.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelStanzaTextZoom.Location = new System.Drawing.Point(402, 0);
			this.panelStanzaTextZoom.Name = "panelStanzaTextZoom";
			this.panelStanzaTextZoom.Size = new System.Drawing.Size(92, 21);
			this.panelStanzaTextZoom.TabIndex = 2;
			// 
			// upDownStanzaTextZoom
			// 
			this.upDownStanzaTextZoom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.upDownStanzaTextZoom.Location = new System.Drawing.Point(41, 0);
			this.upDownStanzaTextZoom.Maximum = new decimal(new int[] {
			500,
			0,
			0,
			0});
			this.upDownStanzaTextZoom.Minimum = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.upDownStanzaTextZoom.Name = "upDownStanzaTextZoom";
			this.upDownStanzaTextZoom.Size = new System.Drawing.Size(50, 20);
			this.upDownStanzaTextZoom.TabIndex = 1;
			this.upDownStanzaTextZoom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.upDownStanzaTextZoom.Value = new decimal(new int[] {
			100,
			0,
			0,
			0});
			this.upDownStanzaTextZoom.ValueChanged += new System.EventHandler(this.upDownStanzaTextZoom_ValueChanged);
			// 
			// labelZoom
			// 
			this.labelZoom.AutoSize = true;
			this.labelZoom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.labelZoom.Location = new System.Drawing.Point(4, 3);
			this.labelZoom.Name = "labelZoom";
			this.labelZoom.Size = new System.Drawing.Size(37, 13);
			this.labelZoom.TabIndex = 0;
			this.labelZoom.Text = "Zoom:";
			this.labelZoom.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabSelectMusic
			// 
			this.tabSelectMusic.Controls.Add(this.groupPreviewSetting);
			this.tabSelectMusic.Controls.Add(this.label7);
			this.tabSelectMusic.Controls.Add(this.label6);
			this.tabSelectMusic.Controls.Add(this.label5);
			this.tabSelectMusic.Controls.Add(this.label4);
			this.tabSelectMusic.Controls.Add(this.label3);
			this.tabSelectMusic.Controls.Add(this.groupPreviewMelody);
			this.tabSelectMusic.Location = new System.Drawing.Point(4, 22);
			this.tabSelectMusic.Name = "tabSelectMusic";
			this.tabSelectMusic.Padding = new System.Windows.Forms.Padding(3);
			this.tabSelectMusic.Size = new System.Drawing.Size(510, 329);
			this.tabSelectMusic.TabIndex = 2;
			this.tabSelectMusic.Text = "SelectMusic";
			// 
			// groupPreviewSetting
			// 
			this.groupPreviewSetting.Controls.Add(this.panelPreviewSetting);
			this.groupPreviewSetting.Controls.Add(this.btnChangeSetting);
			this.groupPreviewSetting.Location = new System.Drawing.Point(250, 105);
			this.groupPreviewSetting.Name = "groupPreviewSetting";
			this.groupPreviewSetting.Size = new System.Drawing.Size(221, 217);
			this.groupPreviewSetting.TabIndex = 6;
			this.groupPreviewSetting.TabStop = false;
			this.groupPreviewSetting.Text = "Setting";
			// 
			// panelPreviewSetting
			// 
			this.panelPreviewSetting.AutoScroll = true;
			this.panelPreviewSetting.BackColor = System.Drawing.Color.White;
			this.panelPreviewSetting.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPreviewSetting.Controls.Add(this.musicViewSetting);
			this.panelPreviewSetting.Location = new System.Drawing.Point(10, 19);
			this.panelPreviewSetting.Name = "panelPreviewSetting";
			this.panelPreviewSetting.Size = new System.Drawing.Size(202, 162);
			this.panelPreviewSetting.TabIndex = 0;
			// 
			// musicViewSetting
			// 
			this.musicViewSetting.AllowDrop = true;
			this.musicViewSetting.AllowSelection = false;
			this.musicViewSetting.BackColor = System.Drawing.Color.White;
			this.musicViewSetting.IsContentCopyrighted = false;
			this.musicViewSetting.Location = new System.Drawing.Point(0, 0);
			this.musicViewSetting.Name = "musicViewSetting";
			this.musicViewSetting.Size = new System.Drawing.Size(18, 18);
			this.musicViewSetting.TabIndex = 0;
			this.musicViewSetting.Zoom = 50;
			// 
			// btnChangeSetting
			// 
			this.btnChangeSetting.Location = new System.Drawing.Point(137, 187);
			this.btnChangeSetting.Name = "btnChangeSetting";
			this.btnChangeSetting.Size = new System.Drawing.Size(75, 23);
			this.btnChangeSetting.TabIndex = 1;
			this.btnChangeSetting.Text = "Change...";
			this.btnChangeSetting.UseVisualStyleBackColor = true;
			this.btnChangeSetting.Click += new System.EventHandler(this.btnChangeSetting_Click);
			// 
			// label7
			// 
			this.label7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label7.Location = new System.Drawing.Point(36, 83);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(424, 16);
			this.label7.TabIndex = 4;
			this.label7.Text = "(It is not recommended that you save the music as a jpeg.)";
			// 
			// label6
			// 
			this.label6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label6.Location = new System.Drawing.Point(36, 67);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(424, 16);
			this.label6.TabIndex = 3;
			this.label6.Text = "Save the scanned music as a tiff or bmp file.";
			// 
			// label5
			// 
			this.label5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label5.Location = new System.Drawing.Point(36, 51);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(424, 16);
			this.label5.TabIndex = 2;
			this.label5.Text = "If your scanner allows you to scan in high-contrast mode (1 bit per pixel), select that.";
			// 
			// label4
			// 
			this.label4.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label4.Location = new System.Drawing.Point(36, 35);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(344, 16);
			this.label4.TabIndex = 1;
			this.label4.Text = "Set the resolution to 300dpi.";
			// 
			// label3
			// 
			this.label3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.label3.Location = new System.Drawing.Point(13, 3);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(464, 32);
			this.label3.TabIndex = 0;
			this.label3.Text = "If you wish to enter music, you will need to scan it into your computer.  It is recommended that you use the following settings on your scanner:";
			// 
			// groupPreviewMelody
			// 
			this.groupPreviewMelody.Controls.Add(this.panelPreviewMelody);
			this.groupPreviewMelody.Controls.Add(this.btnChangeMelody);
			this.groupPreviewMelody.Location = new System.Drawing.Point(13, 105);
			this.groupPreviewMelody.Name = "groupPreviewMelody";
			this.groupPreviewMelody.Size = new System.Drawing.Size(221, 217);
			this.groupPreviewMelody.TabIndex = 5;
			this.groupPreviewMelody.TabStop = false;
			this.groupPreviewMelody.Text = "Melody";
			// 
			// panelPreviewMelody
			// 
			this.panelPreviewMelody.AutoScroll = true;
			this.panelPreviewMelody.BackColor = System.Drawing.Color.White;
			this.panelPreviewMelody.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelPreviewMelody.Controls.Add(this.musicViewMelody);
			this.panelPreviewMelody.Location = new System.Drawing.Point(10, 19);
			this.panelPreviewMelody.Name = "panelPreviewMelody";
			this.panelPreviewMelody.Size = new System.Drawing.Size(202, 162);
			this.panelPreviewMelody.TabIndex = 29;
			// 
			// musicViewMelody
			// 
			this.musicViewMelody.AllowDrop = true;
			this.musicViewMelody.AllowSelection = false;
			this.musicViewMelody.BackColor = System.Drawing.Color.White;
			this.musicViewMelody.IsContentCopyrighted = false;
			this.musicViewMelody.Location = new System.Drawing.Point(0, 0);
			this.musicViewMelody.Name = "musicViewMelody";
			this.musicViewMelody.Size = new System.Drawing.Size(18, 18);
			this.musicViewMelody.TabIndex = 0;
			this.musicViewMelody.Zoom = 50;
			// 
			// btnChangeMelody
			// 
			this.btnChangeMelody.Location = new System.Drawing.Point(137, 187);
			this.btnChangeMelody.Name = "btnChangeMelody";
			this.btnChangeMelody.Size = new System.Drawing.Size(75, 23);
			this.btnChangeMelody.TabIndex = 0;
			this.btnChangeMelody.Text = "Change...";
			this.btnChangeMelody.UseVisualStyleBackColor = true;
			this.btnChangeMelody.Click += new System.EventHandler(this.btnChangeMelody_Click);
			// 
			// tabMusicSlice
			// 
			this.tabMusicSlice.Controls.Add(this.panelMusicSliceViewBorder);
			this.tabMusicSlice.Controls.Add(this.panelMusicSliceTop);
			this.tabMusicSlice.Location = new System.Drawing.Point(4, 22);
			this.tabMusicSlice.Name = "tabMusicSlice";
			this.tabMusicSlice.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabMusicSlice.Size = new System.Drawing.Size(510, 329);
			this.tabMusicSlice.TabIndex = 3;
			this.tabMusicSlice.Text = "MusicSlice";
			// 
			// panelMusicSliceViewBorder
			// 
			this.panelMusicSliceViewBorder.AutoScroll = true;
			this.panelMusicSliceViewBorder.BackColor = System.Drawing.SystemColors.Window;
			this.panelMusicSliceViewBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelMusicSliceViewBorder.Controls.Add(this.musicSliceView);
			this.panelMusicSliceViewBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelMusicSliceViewBorder.Location = new System.Drawing.Point(13, 59);
			this.panelMusicSliceViewBorder.Name = "panelMusicSliceViewBorder";
			this.panelMusicSliceViewBorder.Size = new System.Drawing.Size(494, 267);
			this.panelMusicSliceViewBorder.TabIndex = 0;
			// 
			// musicSliceView
			// 
			this.musicSliceView.AllowDrop = true;
			this.musicSliceView.BackColor = System.Drawing.Color.White;
			this.musicSliceView.Enabled = false;
			this.musicSliceView.Location = new System.Drawing.Point(0, 0);
			this.musicSliceView.Name = "musicSliceView";
			this.musicSliceView.Size = new System.Drawing.Size(104, 87);
			this.musicSliceView.TabIndex = 0;
			this.musicSliceView.Zoom = 50;
			// 
			// panelMusicSliceTop
			// 
			this.panelMusicSliceTop.Controls.Add(this.labelMusicSliceInstructions);
			this.panelMusicSliceTop.Controls.Add(this.panelMusicSliceZoom);
			this.panelMusicSliceTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelMusicSliceTop.Location = new System.Drawing.Point(13, 3);
			this.panelMusicSliceTop.Name = "panelMusicSliceTop";
			this.panelMusicSliceTop.Size = new System.Drawing.Size(494, 56);
			this.panelMusicSliceTop.TabIndex = 3;
			// 
			// labelMusicSliceInstructions
			// 
			this.labelMusicSliceInstructions.Dock = System.Windows.Forms.DockStyle.Left;
			this.labelMusicSliceInstructions.Location = new System.Drawing.Point(0, 0);
			this.labelMusicSliceInstructions.Name = "labelMusicSliceInstructions";
			this.labelMusicSliceInstructions.Size = new System.Drawing.Size(349, 56);
			this.labelMusicSliceInstructions.TabIndex = 0;
			this.labelMusicSliceInstructions.Text = resources.GetString("labelMusicSliceInstructions.Text");
			// 
			// panelMusicSliceZoom
			// 
			this.panelMusicSliceZoom.Controls.Add(this.upDownMusicSliceZoom);
			this.panelMusicSliceZoom.Controls.Add(this.label10);
			this.panelMusicSliceZoom.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelMusicSliceZoom.Location = new System.Drawing.Point(402, 0);
			this.panelMusicSliceZoom.Name = "panelMusicSliceZoom";
			this.panelMusicSliceZoom.Size = new System.Drawing.Size(92, 56);
			this.panelMusicSliceZoom.TabIndex = 1;
			// 
			// upDownMusicSliceZoom
			// 
			this.upDownMusicSliceZoom.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.upDownMusicSliceZoom.Location = new System.Drawing.Point(41, 34);
			this.upDownMusicSliceZoom.Maximum = new decimal(new int[] {
			500,
			0,
			0,
			0});
			this.upDownMusicSliceZoom.Minimum = new decimal(new int[] {
			10,
			0,
			0,
			0});
			this.upDownMusicSliceZoom.Name = "upDownMusicSliceZoom";
			this.upDownMusicSliceZoom.Size = new System.Drawing.Size(50, 20);
			this.upDownMusicSliceZoom.TabIndex = 1;
			this.upDownMusicSliceZoom.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.upDownMusicSliceZoom.Value = new decimal(new int[] {
			100,
			0,
			0,
			0});
			this.upDownMusicSliceZoom.ValueChanged += new System.EventHandler(this.upDownMusicSliceZoom_ValueChanged);
			// 
			// label10
			// 
			this.label10.AutoSize = true;
			this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label10.Location = new System.Drawing.Point(4, 37);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(37, 13);
			this.label10.TabIndex = 0;
			this.label10.Text = "Zoom:";
			this.label10.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// tabMusicStanza
			// 
			this.tabMusicStanza.Controls.Add(this.splitMusicStanza);
			this.tabMusicStanza.Location = new System.Drawing.Point(4, 22);
			this.tabMusicStanza.Name = "tabMusicStanza";
			this.tabMusicStanza.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabMusicStanza.Size = new System.Drawing.Size(510, 329);
			this.tabMusicStanza.TabIndex = 4;
			this.tabMusicStanza.Text = "MusicStanza";
			// 
			// splitMusicStanza
			// 
			this.splitMusicStanza.Cursor = System.Windows.Forms.Cursors.Default;
			this.splitMusicStanza.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitMusicStanza.Location = new System.Drawing.Point(13, 3);
			this.splitMusicStanza.Name = "splitMusicStanza";
			this.splitMusicStanza.Panel1.Controls.Add(this.panelBorder);
			this.splitMusicStanza.Panel1.Controls.Add(this.labelMusicSlices);
			this.splitMusicStanza.Panel1.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
			this.splitMusicStanza.Panel2.Controls.Add(this.htmlStanzaPreview);
			this.splitMusicStanza.Panel2.Controls.Add(this.labelStanzaPreview);
			this.splitMusicStanza.Panel2.Controls.Add(this.listMusicStanzaStanzas);
			this.splitMusicStanza.Panel2.Controls.Add(this.labelStanzaList);
			this.splitMusicStanza.Panel2.Padding = new System.Windows.Forms.Padding(2, 0, 0, 0);
			this.splitMusicStanza.Size = new System.Drawing.Size(494, 323);
			this.splitMusicStanza.SplitterDistance = 325;
			this.splitMusicStanza.SplitterWidth = 8;
			this.splitMusicStanza.TabIndex = 13;
			// 
			// panelBorder
			// 
			this.panelBorder.AutoScroll = true;
			this.panelBorder.BackColor = System.Drawing.Color.White;
			this.panelBorder.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.panelBorder.Controls.Add(this.musicStanzaView);
			this.panelBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelBorder.Location = new System.Drawing.Point(0, 30);
			this.panelBorder.Name = "panelBorder";
			this.panelBorder.Size = new System.Drawing.Size(323, 293);
			this.panelBorder.TabIndex = 0;
			// 
			// musicStanzaView
			// 
			this.musicStanzaView.AllowDrop = true;
			this.musicStanzaView.BackColor = System.Drawing.Color.White;
			this.musicStanzaView.Location = new System.Drawing.Point(0, 0);
			this.musicStanzaView.Name = "musicStanzaView";
			this.musicStanzaView.Size = new System.Drawing.Size(161, 104);
			this.musicStanzaView.TabIndex = 0;
			this.musicStanzaView.SelectedIndicesChanged += new System.EventHandler(this.musicStanzaView_SelectedIndicesChanged);
			// 
			// labelMusicSlices
			// 
			this.labelMusicSlices.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelMusicSlices.Location = new System.Drawing.Point(0, 0);
			this.labelMusicSlices.Name = "labelMusicSlices";
			this.labelMusicSlices.Size = new System.Drawing.Size(323, 30);
			this.labelMusicSlices.TabIndex = 1;
			this.labelMusicSlices.Text = "Select each line in the music and assign a Stanza to it by clicking the name of the Stanza in the \"Stanzas\" box.";
			// 
			// htmlStanzaPreview
			// 
			this.htmlStanzaPreview.DisableTextSelection = true;
			this.htmlStanzaPreview.AutoScroll = true;
			this.htmlStanzaPreview.BackColor = System.Drawing.SystemColors.Window;
			this.htmlStanzaPreview.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.htmlStanzaPreview.Cursor = System.Windows.Forms.Cursors.Default;
			this.htmlStanzaPreview.Dock = System.Windows.Forms.DockStyle.Fill;
			this.htmlStanzaPreview.FormatPaste = true;
			this.htmlStanzaPreview.IsContentCopyrighted = false;
			this.htmlStanzaPreview.Location = new System.Drawing.Point(2, 174);
			this.htmlStanzaPreview.Name = "htmlStanzaPreview";
			this.htmlStanzaPreview.ReadOnly = true;
			this.htmlStanzaPreview.Size = new System.Drawing.Size(159, 149);
			this.htmlStanzaPreview.TabIndex = 0;
			this.htmlStanzaPreview.TextPadding = 6;
			this.htmlStanzaPreview.Zoom = 100;
			// 
			// labelStanzaPreview
			// 
			this.labelStanzaPreview.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelStanzaPreview.Location = new System.Drawing.Point(2, 150);
			this.labelStanzaPreview.Name = "labelStanzaPreview";
			this.labelStanzaPreview.Size = new System.Drawing.Size(159, 24);
			this.labelStanzaPreview.TabIndex = 3;
			this.labelStanzaPreview.Text = "Preview:";
			this.labelStanzaPreview.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// listMusicStanzaStanzas
			// 
			this.listMusicStanzaStanzas.Dock = System.Windows.Forms.DockStyle.Top;
			this.listMusicStanzaStanzas.FormattingEnabled = true;
			this.listMusicStanzaStanzas.Location = new System.Drawing.Point(2, 16);
			this.listMusicStanzaStanzas.Name = "listMusicStanzaStanzas";
			this.listMusicStanzaStanzas.Size = new System.Drawing.Size(159, 134);
			this.listMusicStanzaStanzas.TabIndex = 1;
			this.listMusicStanzaStanzas.SelectedIndexChanged += new System.EventHandler(this.listMusicStanzaStanzas_SelectedIndexChanged);
			// 
			// labelStanzaList
			// 
			this.labelStanzaList.Dock = System.Windows.Forms.DockStyle.Top;
			this.labelStanzaList.Location = new System.Drawing.Point(2, 0);
			this.labelStanzaList.Name = "labelStanzaList";
			this.labelStanzaList.Size = new System.Drawing.Size(159, 16);
			this.labelStanzaList.TabIndex = 0;
			this.labelStanzaList.Text = "Stanzas:";
			this.labelStanzaList.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.Add(this.groupTune);
			this.tabGeneral.Controls.Add(this.comboRoles);
			this.tabGeneral.Controls.Add(this.groupBox4);
			this.tabGeneral.Controls.Add(this.groupBox3);
			this.tabGeneral.Controls.Add(this.label17);
			this.tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tabGeneral.Size = new System.Drawing.Size(510, 329);
			this.tabGeneral.TabIndex = 5;
			this.tabGeneral.Text = "General";
			// 
			// groupTune
			// 
			this.groupTune.Controls.Add(this.btnEditTunes);
			this.groupTune.Controls.Add(this.btnMidiBrowse);
			this.groupTune.Controls.Add(this.midiPlayer);
			this.groupTune.Controls.Add(this.textMidiPath);
			this.groupTune.Controls.Add(this.label9);
			this.groupTune.Controls.Add(this.comboKey);
			this.groupTune.Controls.Add(this.label11);
			this.groupTune.Controls.Add(this.comboTune);
			this.groupTune.Controls.Add(this.label16);
			this.groupTune.Location = new System.Drawing.Point(13, 145);
			this.groupTune.Name = "groupTune";
			this.groupTune.Size = new System.Drawing.Size(206, 156);
			this.groupTune.TabIndex = 2;
			this.groupTune.TabStop = false;
			this.groupTune.Text = "Tune";
			// 
			// btnEditTunes
			// 
			this.btnEditTunes.Location = new System.Drawing.Point(52, 47);
			this.btnEditTunes.Name = "btnEditTunes";
			this.btnEditTunes.Size = new System.Drawing.Size(136, 23);
			this.btnEditTunes.TabIndex = 2;
			this.btnEditTunes.Text = "Edit My Tunes...";
			this.btnEditTunes.UseVisualStyleBackColor = true;
			this.btnEditTunes.Click += new System.EventHandler(this.btnEditTunes_Click);
			// 
			// btnMidiBrowse
			// 
			this.btnMidiBrowse.Location = new System.Drawing.Point(52, 119);
			this.btnMidiBrowse.Name = "btnMidiBrowse";
			this.btnMidiBrowse.Size = new System.Drawing.Size(78, 23);
			this.btnMidiBrowse.TabIndex = 7;
			this.btnMidiBrowse.Text = "Browse...";
			this.btnMidiBrowse.UseVisualStyleBackColor = true;
			this.btnMidiBrowse.Click += new System.EventHandler(this.btnMidiBrowse_Click);
			// 
			// midiPlayer
			// 
			this.midiPlayer.Enabled = false;
			this.midiPlayer.Location = new System.Drawing.Point(141, 118);
			this.midiPlayer.Name = "midiPlayer";
			this.midiPlayer.Path = null;
			this.midiPlayer.Size = new System.Drawing.Size(52, 24);
			this.midiPlayer.TabIndex = 8;
			// 
			// textMidiPath
			// 
			this.textMidiPath.Location = new System.Drawing.Point(53, 97);
			this.textMidiPath.Name = "textMidiPath";
			this.textMidiPath.ReadOnly = true;
			this.textMidiPath.Size = new System.Drawing.Size(135, 20);
			this.textMidiPath.TabIndex = 6;
			// 
			// label9
			// 
			this.label9.AutoSize = true;
			this.label9.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label9.Location = new System.Drawing.Point(12, 101);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(29, 13);
			this.label9.TabIndex = 5;
			this.label9.Text = "Midi:";
			// 
			// comboKey
			// 
			this.comboKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboKey.FormattingEnabled = true;
			this.comboKey.Location = new System.Drawing.Point(53, 74);
			this.comboKey.Name = "comboKey";
			this.comboKey.Size = new System.Drawing.Size(135, 21);
			this.comboKey.TabIndex = 4;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label11.Location = new System.Drawing.Point(12, 78);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(28, 13);
			this.label11.TabIndex = 3;
			this.label11.Text = "Key:";
			// 
			// comboTune
			// 
			this.comboTune.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.comboTune.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.comboTune.FormattingEnabled = true;
			this.comboTune.Location = new System.Drawing.Point(53, 25);
			this.comboTune.Name = "comboTune";
			this.comboTune.Size = new System.Drawing.Size(135, 21);
			this.comboTune.Sorted = true;
			this.comboTune.TabIndex = 1;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label16.Location = new System.Drawing.Point(12, 29);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(35, 13);
			this.label16.TabIndex = 0;
			this.label16.Text = "Tune:";
			// 
			// comboRoles
			// 
			this.comboRoles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboRoles.Location = new System.Drawing.Point(13, 38);
			this.comboRoles.Name = "comboRoles";
			this.comboRoles.Size = new System.Drawing.Size(188, 21);
			this.comboRoles.TabIndex = 1;
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.textTopics);
			this.groupBox4.Controls.Add(this.label14);
			this.groupBox4.Location = new System.Drawing.Point(246, 8);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(227, 127);
			this.groupBox4.TabIndex = 3;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Topics";
			// 
			// textTopics
			// 
			this.textTopics.AcceptsReturn = true;
			this.textTopics.Location = new System.Drawing.Point(11, 34);
			this.textTopics.Multiline = true;
			this.textTopics.Name = "textTopics";
			this.textTopics.Size = new System.Drawing.Size(200, 79);
			this.textTopics.TabIndex = 1;
			// 
			// label14
			// 
			this.label14.AutoSize = true;
			this.label14.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label14.Location = new System.Drawing.Point(11, 19);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(124, 13);
			this.label14.TabIndex = 0;
			this.label14.Text = "(Place one topic per line)";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.comboGeneralStanzas);
			this.groupBox3.Controls.Add(this.label13);
			this.groupBox3.Controls.Add(this.textScripture);
			this.groupBox3.Controls.Add(this.label15);
			this.groupBox3.Location = new System.Drawing.Point(246, 147);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(227, 154);
			this.groupBox3.TabIndex = 4;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Scripture";
			// 
			// comboGeneralStanzas
			// 
			this.comboGeneralStanzas.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboGeneralStanzas.FormattingEnabled = true;
			this.comboGeneralStanzas.Location = new System.Drawing.Point(98, 20);
			this.comboGeneralStanzas.Name = "comboGeneralStanzas";
			this.comboGeneralStanzas.Size = new System.Drawing.Size(113, 21);
			this.comboGeneralStanzas.TabIndex = 1;
			this.comboGeneralStanzas.SelectedIndexChanged += new System.EventHandler(this.comboGeneralStanzas_SelectedIndexChanged);
			// 
			// label13
			// 
			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(11, 23);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(82, 13);
			this.label13.TabIndex = 0;
			this.label13.Text = "Choose Stanza:";
			// 
			// textScripture
			// 
			this.textScripture.AcceptsReturn = true;
			this.textScripture.Location = new System.Drawing.Point(11, 64);
			this.textScripture.Multiline = true;
			this.textScripture.Name = "textScripture";
			this.textScripture.Size = new System.Drawing.Size(200, 79);
			this.textScripture.TabIndex = 3;
			// 
			// label15
			// 
			this.label15.AutoSize = true;
			this.label15.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label15.Location = new System.Drawing.Point(11, 49);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(146, 13);
			this.label15.TabIndex = 2;
			this.label15.Text = "(Place one reference per line)";
			// 
			// label17
			// 
			this.label17.ForeColor = System.Drawing.SystemColors.ControlText;
			this.label17.Location = new System.Drawing.Point(13, 6);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(170, 32);
			this.label17.TabIndex = 0;
			this.label17.Text = "Can this hymn be substituted for a certain liturgical element?";
			// 
			// tabAuthors
			// 
			this.tabAuthors.Controls.Add(this.authorsEditor);
			this.tabAuthors.Location = new System.Drawing.Point(4, 22);
			this.tabAuthors.Name = "tabAuthors";
			this.tabAuthors.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabAuthors.Size = new System.Drawing.Size(510, 329);
			this.tabAuthors.TabIndex = 6;
			this.tabAuthors.Text = "Authors";
			// 
			// authorsEditor
			// 
			this.authorsEditor.Dock = System.Windows.Forms.DockStyle.Top;
			this.authorsEditor.Location = new System.Drawing.Point(13, 3);
			this.authorsEditor.Name = "authorsEditor";
			this.authorsEditor.Padding = new System.Windows.Forms.Padding(0, 15, 78, 0);
			this.authorsEditor.Size = new System.Drawing.Size(494, 300);
			this.authorsEditor.TabIndex = 0;
			this.authorsEditor.ValidityChanged += new System.EventHandler(this.authorsEditor_ValidityChanged);
			// 
			// tabCopyrights
			// 
			this.tabCopyrights.Controls.Add(this.copyrightsEditor);
			this.tabCopyrights.Location = new System.Drawing.Point(4, 22);
			this.tabCopyrights.Name = "tabCopyrights";
			this.tabCopyrights.Padding = new System.Windows.Forms.Padding(13, 3, 3, 3);
			this.tabCopyrights.Size = new System.Drawing.Size(510, 329);
			this.tabCopyrights.TabIndex = 7;
			this.tabCopyrights.Text = "Copyrights";
			// 
			// copyrightsEditor
			// 
			this.copyrightsEditor.Dock = System.Windows.Forms.DockStyle.Top;
			this.copyrightsEditor.Location = new System.Drawing.Point(13, 3);
			this.copyrightsEditor.Name = "copyrightsEditor";
			this.copyrightsEditor.Padding = new System.Windows.Forms.Padding(0, 15, 78, 0);
			this.copyrightsEditor.Size = new System.Drawing.Size(494, 300);
			this.copyrightsEditor.TabIndex = 0;
			this.copyrightsEditor.ValidityChanged += new System.EventHandler(this.copyrightsEditor_ValidityChanged);
			// 
			// browseMidiDialog
			// 
			this.browseMidiDialog.Filter = "Midi Files (*.mid)|*.mid;*.midi";
			this.browseMidiDialog.FilterIndex = 0;
			this.browseMidiDialog.Title = "Find Midi";
			// 
			// browseImageDialog
			// 
			this.browseImageDialog.Filter = "Image Files (*. bmp; *.gif; *.jpeg; *.png; *.tiff)|*.bmp;*.gif;*.jpg;*.jpeg;*.png;*.tif;*.tiff|All Files (*.*)|*.*";
			this.browseImageDialog.FilterIndex = 0;
			this.browseImageDialog.Title = "Insert Image";
			// 
			// HymnWizard2
			// 
			this.AcceptButton = this.btnNext;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(682, 445);
			this.Name = "HymnWizard2";
			((System.ComponentModel.ISupportInitialize)(this.pictureSpacer)).EndInit();
			this.tabWizard.ResumeLayout(false);
			this.panelSpacer.ResumeLayout(false);
			this.panelWizardStepTitle.ResumeLayout(false);
			this.tabWelcome.ResumeLayout(false);
			this.tabWelcome.PerformLayout();
			this.tabStanzaText.ResumeLayout(false);
			this.panelStanzaTextLeft.ResumeLayout(false);
			this.panelStanzaTextLeftBottom.ResumeLayout(false);
			this.panelStanzaTextLeftBottom.PerformLayout();
			this.panelStanzaTextTop.ResumeLayout(false);
			this.panelStanzaTextTop.PerformLayout();
			this.panelStanzaTextZoom.ResumeLayout(false);
			this.panelStanzaTextZoom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownStanzaTextZoom)).EndInit();
			this.tabSelectMusic.ResumeLayout(false);
			this.groupPreviewSetting.ResumeLayout(false);
			this.panelPreviewSetting.ResumeLayout(false);
			this.groupPreviewMelody.ResumeLayout(false);
			this.panelPreviewMelody.ResumeLayout(false);
			this.tabMusicSlice.ResumeLayout(false);
			this.panelMusicSliceViewBorder.ResumeLayout(false);
			this.panelMusicSliceTop.ResumeLayout(false);
			this.panelMusicSliceZoom.ResumeLayout(false);
			this.panelMusicSliceZoom.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.upDownMusicSliceZoom)).EndInit();
			this.tabMusicStanza.ResumeLayout(false);
			this.splitMusicStanza.Panel1.ResumeLayout(false);
			this.splitMusicStanza.Panel2.ResumeLayout(false);
			this.splitMusicStanza.ResumeLayout(false);
			this.panelBorder.ResumeLayout(false);
			this.tabGeneral.ResumeLayout(false);
			this.groupTune.ResumeLayout(false);
			this.groupTune.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.tabAuthors.ResumeLayout(false);
			this.tabCopyrights.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		#endregion

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TabPage tabWelcome;
		private System.Windows.Forms.TabPage tabStanzaText;
		private System.Windows.Forms.TabPage tabSelectMusic;
		private System.Windows.Forms.TabPage tabMusicSlice;
		private System.Windows.Forms.TabPage tabMusicStanza;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.TabPage tabAuthors;
		private System.Windows.Forms.TabPage tabCopyrights;
		public System.Windows.Forms.TextBox textName;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private RENVATRA.Dialogs.Html.HtmlBox2 htmlStanzaText;
		private System.Windows.Forms.Panel panelStanzaTextLeft;
		/// <summary>
		/// The Text of each node must stay equal to its stanza's name for StanzaExists to pick
		/// unused names.
		/// </summary>
		private StanzaTree treeStanzas;
		private System.Windows.Forms.Panel panelStanzaTextLeftBottom;
		private System.Windows.Forms.TextBox textStanzaName;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Button btnRemoveStanza;
		private System.Windows.Forms.Button btnNewStanza;
		private System.Windows.Forms.Panel panelStanzaTextTop;
		private System.Windows.Forms.Label labelTextOfStanza;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.Panel panelStanzaTextZoom;
		private CustomNumericUpDown upDownStanzaTextZoom;
		private System.Windows.Forms.Label labelZoom;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel panelMusicSliceViewBorder;
		/// <summary>
		/// After tab 4 has been shown, this view and musicStanzaView hold the same slice
		/// collection.
		/// </summary>
		private MusicSliceView musicSliceView;
		private System.Windows.Forms.Panel panelMusicSliceTop;
		private System.Windows.Forms.Label labelMusicSliceInstructions;
		private System.Windows.Forms.Panel panelMusicSliceZoom;
		private CustomNumericUpDown upDownMusicSliceZoom;
		private System.Windows.Forms.Label label10;
		private RENVATRA.Dialogs.CustomSplitContainer splitMusicStanza;
		private System.Windows.Forms.Panel panelBorder;
		private MusicStanzaView musicStanzaView;
		private RENVATRA.Dialogs.Html.HtmlBox2 htmlStanzaPreview;
		private System.Windows.Forms.Label labelStanzaPreview;
		/// <summary>
		/// Holds Stanza objects only. The selection handlers cast items to Stanza.
		/// </summary>
		private System.Windows.Forms.ListBox listMusicStanzaStanzas;
		private System.Windows.Forms.Label labelStanzaList;
		private System.Windows.Forms.GroupBox groupTune;
		private System.Windows.Forms.Button btnEditTunes;
		private System.Windows.Forms.Button btnMidiBrowse;
		private MIDIPlayer midiPlayer;
		/// <summary>
		/// Read-only text box. Only the Browse button and the constructor change its text.
		/// </summary>
		private System.Windows.Forms.TextBox textMidiPath;
		private System.Windows.Forms.Label label9;
		/// <summary>
		/// Holds display strings, not KeySignature values. SaveTab converts the selected text back.
		/// </summary>
		private System.Windows.Forms.ComboBox comboKey;
		private System.Windows.Forms.Label label11;
		/// <summary>
		/// Editable and sorted, and it holds the placeholder string and TuneEx items. Anything that
		/// is not a TuneEx saves as Tune.Empty.
		/// </summary>
		private System.Windows.Forms.ComboBox comboTune;
		private System.Windows.Forms.Label label16;
		public System.Windows.Forms.ComboBox comboRoles;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.TextBox textTopics;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.GroupBox groupBox3;
		/// <summary>
		/// Item 0 is the "All Stanzas" string and the rest are Stanza objects, rebuilt on each
		/// visit to tab 5.
		/// </summary>
		private System.Windows.Forms.ComboBox comboGeneralStanzas;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox textScripture;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.Label label17;
		private LANROTOR.UITypeEditors.AuthorsEditor authorsEditor;
		private LANROTOR.UITypeEditors.CopyrightsEditor copyrightsEditor;
		private System.Windows.Forms.OpenFileDialog browseMidiDialog;
		private System.Windows.Forms.OpenFileDialog browseImageDialog;
		private System.Windows.Forms.Label labelMusicSlices;
		private System.Windows.Forms.Button btnChangeMelody;
		private System.Windows.Forms.Button btnChangeSetting;
		private System.Windows.Forms.Panel panelPreviewMelody;
		private System.Windows.Forms.GroupBox groupPreviewSetting;
		private System.Windows.Forms.Panel panelPreviewSetting;
		private System.Windows.Forms.GroupBox groupPreviewMelody;
		private MusicView musicViewSetting;
		private MusicView musicViewMelody;
		private System.Windows.Forms.TextBox textStanzaNumber;
		private System.Windows.Forms.Label label18;
	}
}
