/*
 * Shows a dialog for viewing and editing the 45 signal descriptions (15 each for Alarm, Tamper and
 * Fault) of a project board, or of a zone when one is set. The caller sets project_Board and, if
 * needed, project_Zone, then calls Init, which fills the grid from the first map found and shows
 * the board's part number and name. Default reloads the grid from a template and clears the stored
 * map, while Save reads the grid back into a new map and stores it only when it differs from the
 * template. The row order written by LoadTabel and read by ReadTable must stay the same.
 */
using System;
using System.Windows.Forms;

namespace WelvaZa.Admin
{
    public partial class SignalMapForm : Form
    {
        /// <summary>
        /// Required: Init always reads its PartNumber and Name, and LoadSignalMap dereferences it
        /// without a null check whenever no zone map is used.
        /// </summary>
        public VelreRia.Model.Project.Project_Board project_Board { get; set; }
        /// <summary>
        /// Optional; when non-null, the zone rather than the board is the object whose SignalMap is
        /// defaulted and saved.
        /// </summary>
        public VelreRia.DataModel.Project.Project_Zone project_Zone { get; set; }


        /// <summary>
        /// Only builds the controls; the grid stays empty until Init or LoadSignalMap is called.
        /// </summary>
        public SignalMapForm()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Call after setting the properties and before showing the form; the grid is filled first,
        /// then the two read-only text boxes, which are for display only.
        /// </summary>
        public void Init()
        {
            LoadSignalMap();
            
            tb_PartNumber.Text = project_Board.PartNumber.ToString();
            tb_Name.Text = project_Board.Name;
        }


        /// <summary>
        /// if there is a project signalmap load that, else load the template board signalmap
        /// </summary>
        public void LoadSignalMap()
        {
            // Zone
            if (project_Zone != null && project_Zone.SignalMap != null)
            {
                // A zone's own map wins, and the return keeps the board's maps below from
                // overwriting its rows. When the zone has no SignalMap, the board's SignalMap is
                // used, then the board's TemplateSignalMap, then an empty map, so LoadTabel is
                // never given null.
                LoadTabel(project_Zone.SignalMap);
                return;
            }
            // Board
            if (project_Board.SignalMap != null)
                LoadTabel(project_Board.SignalMap);
            else if (project_Board.TemplateSignalMap != null)
                LoadTabel(project_Board.TemplateSignalMap);
            else
                LoadTabel(new VelreRia.DataModel.Template.Template_BoardSignalMap());
        }


        /// <summary>
        /// Picks the zone's template if there is a zone with one, else the board's template, else
        /// an empty map. For example, a zone without a template shows the board's template.
        /// </summary>
        public void DefaultSignalMap()
        {
            VelreRia.DataModel.Template.Template_BoardSignalMap signalMap;

            // Zone
            if (project_Zone != null && project_Zone.TemplateSignalMap != null)
                signalMap = project_Zone.TemplateSignalMap;
            else if (project_Board.TemplateSignalMap != null)
                signalMap = project_Board.TemplateSignalMap;
            else
                signalMap = new VelreRia.DataModel.Template.Template_BoardSignalMap();

            // The stored map of the edited object is cleared at once, not on Save, so the clearing
            // stays even if the dialog is then cancelled.
            if (project_Zone != null)
                project_Zone.SignalMap = null;
            else
                project_Board.SignalMap = null;

            // The template is only read here; edits go to the grid, and ReadTable later builds a
            // new map, so editing never changes the template object.
            LoadTabel(signalMap);
        }





        /// <summary>
        /// Read values from signal map and load into the datagrid view
        /// </summary>
        private void LoadTabel(VelreRia.DataModel.Template.Template_BoardSignalMap signalMap)
        {
            try
            {
                // Clearing first keeps the grid at exactly 45 rows after each load. Without it, a
                // second load (Default after Init) would append another 45 rows, and ReadTable
                // would still read only the first 45.
                dgv_SignalMap.Rows.Clear();

                // Appending " {0}" to temp gives a format with two spaces, so row 0 is labelled
                // "Alarm  1". The label is for display only; ReadTable goes by row position, not
                // by label.
                string temp = "Alarm ";
                // The first value goes to the Signal column and the second to the Description
                // column, index 1, which ReadTable reads back.
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 1), signalMap.Alarm?.Signal1?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 2), signalMap.Alarm?.Signal2?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 3), signalMap.Alarm?.Signal3?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 4), signalMap.Alarm?.Signal4?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 5), signalMap.Alarm?.Signal5?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 6), signalMap.Alarm?.Signal6?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 7), signalMap.Alarm?.Signal7?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 8), signalMap.Alarm?.Signal8?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 9), signalMap.Alarm?.Signal9?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 10), signalMap.Alarm?.Signal10?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 11), signalMap.Alarm?.Signal11?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 12), signalMap.Alarm?.Signal12?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 13), signalMap.Alarm?.Signal13?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 14), signalMap.Alarm?.Signal14?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 15), signalMap.Alarm?.Signal15?.Description);

                // Tamper rows are 15 to 29 (zero-based), following the 15 Alarm rows.
                temp = "Tamper ";
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 1), signalMap.Tamper?.Signal1?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 2), signalMap.Tamper?.Signal2?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 3), signalMap.Tamper?.Signal3?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 4), signalMap.Tamper?.Signal4?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 5), signalMap.Tamper?.Signal5?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 6), signalMap.Tamper?.Signal6?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 7), signalMap.Tamper?.Signal7?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 8), signalMap.Tamper?.Signal8?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 9), signalMap.Tamper?.Signal9?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 10), signalMap.Tamper?.Signal10?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 11), signalMap.Tamper?.Signal11?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 12), signalMap.Tamper?.Signal12?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 13), signalMap.Tamper?.Signal13?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 14), signalMap.Tamper?.Signal14?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 15), signalMap.Tamper?.Signal15?.Description);

                // Fault rows are 30 to 44, the last of the 45 rows.
                temp = "Fault ";
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 1), signalMap.Fault?.Signal1?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 2), signalMap.Fault?.Signal2?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 3), signalMap.Fault?.Signal3?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 4), signalMap.Fault?.Signal4?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 5), signalMap.Fault?.Signal5?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 6), signalMap.Fault?.Signal6?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 7), signalMap.Fault?.Signal7?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 8), signalMap.Fault?.Signal8?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 9), signalMap.Fault?.Signal9?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 10), signalMap.Fault?.Signal10?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 11), signalMap.Fault?.Signal11?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 12), signalMap.Fault?.Signal12?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 13), signalMap.Fault?.Signal13?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 14), signalMap.Fault?.Signal14?.Description);
                dgv_SignalMap.Rows.Add(string.Format(temp + " {0}", 15), signalMap.Fault?.Signal15?.Description);
            }
            catch (Exception ex)
            {
                // A missing section or signal gives an empty row, so all 45 rows that ReadTable
                // reads are written; anything else is logged and swallowed.
                WelvaZaDefinition.Log(LogType.Error, LogginLevel.Medium, "[SignalMap] LoadTabel failed." + ex);
            }
        }


        /// <summary>
        /// Read values from datagrid into a new signal map
        /// </summary>
        public VelreRia.DataModel.Template.Template_BoardSignalMap ReadTable()
        {
            // Column 1 is the Description column; column 0 holds only the labels written by
            // LoadTabel.
            int cellIndex = 1;
            // Row pointer advanced after each read, so the order of reads must match LoadTabel's
            // order of Add calls. For example, Tamper.Signal1 is row 15 and Fault.Signal15 is row
            // 44.
            int signalIndex = 0;

            // A fresh map is built rather than editing the loaded one, so the map shown in the
            // grid stays unchanged until SaveSignalMap stores the result.
            VelreRia.DataModel.Template.Template_BoardSignalMap signalMap = new VelreRia.DataModel.Template.Template_BoardSignalMap();
            // Every assignment below dereferences a section and a signal, so they rely on Init
            // having created Alarm, Tamper and Fault with all 15 signals each.
            signalMap.Init();

            // The cast keeps a null cell value as null. The grid must hold at least 45 rows: a
            // shorter grid, such as one left after LoadTabel logged a failure partway, makes Rows
            // throw here, and this method has no catch.
            signalMap.Alarm.Signal1.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal2.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal3.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal4.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal5.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal6.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal7.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal8.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal9.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal10.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal11.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal12.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal13.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal14.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Alarm.Signal15.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;

            // Continues at row 15, because signalIndex carries over from the Alarm block.
            signalMap.Tamper.Signal1.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal2.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal3.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal4.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal5.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal6.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal7.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal8.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal9.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal10.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal11.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal12.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal13.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal14.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Tamper.Signal15.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;

            // Continues at row 30 for the Fault section.
            signalMap.Fault.Signal1.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal2.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal3.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal4.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal5.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal6.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal7.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal8.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal9.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal10.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal11.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal12.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal13.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal14.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;
            signalMap.Fault.Signal15.Description = (string)dgv_SignalMap.Rows[signalIndex].Cells[cellIndex].Value;
            signalIndex++;

            return signalMap;
        }


        /// <summary>
        /// Writes the grid back into the zone when there is one, otherwise into the board. Only
        /// button_Save_Click calls it.
        /// </summary>
        private void SaveSignalMap()
        {
            // Makes sure the template compared against below exists. A missing one is created,
            // Init'ed and kept on the zone or board, so a save can also leave a new template
            // behind.
            if (project_Zone != null)
            {
                if (project_Zone.TemplateSignalMap == null)
                {
                    project_Zone.TemplateSignalMap = new VelreRia.DataModel.Template.Template_BoardSignalMap();
                    project_Zone.TemplateSignalMap.Init();
                }
            }
            else if (project_Board.TemplateSignalMap == null)
            {
                project_Board.TemplateSignalMap = new VelreRia.DataModel.Template.Template_BoardSignalMap();
                project_Board.TemplateSignalMap.Init();
            }

            // Built from the grid as it stands, including every edit made since the last load.
            VelreRia.DataModel.Template.Template_BoardSignalMap signalMap = ReadTable();
           

            // Equals decides whether the edited table differs from the template of the object
            // edited. A table that matches it is not stored: SignalMap is set to null instead, so
            // only changes are kept. For a board, LoadSignalMap then falls back to TemplateSignalMap.
            if (!signalMap.Equals(project_Zone != null ? project_Zone.TemplateSignalMap : project_Board.TemplateSignalMap))
            {
                // Stores the new map object itself. It is not tied to the grid, so later grid
                // edits do not reach it until the next Save.
                if (project_Zone != null)
                    project_Zone.SignalMap = signalMap;
                else
                    project_Board.SignalMap = signalMap;
            }
            else
            {
                // Same target choice as above: a zone's map when a zone is set, otherwise the
                // board's.
                if (project_Zone != null)
                    project_Zone.SignalMap = null;
                else
                    project_Board.SignalMap = null;
            }
        }


        /// <summary>
        /// Only the grid and the stored map change; the dialog stays open for further edits or a
        /// Save.
        /// </summary>
        private void button_Default_Click(object sender, EventArgs e)
        {
            DefaultSignalMap();
        }


        /// <summary>
        /// Save carries DialogResult.OK, so on a modal dialog the form closes with OK after this
        /// handler returns. Cancel closes without calling SaveSignalMap, so grid edits are dropped,
        /// though any clearing done by Default stays.
        /// </summary>
        private void button_Save_Click(object sender, EventArgs e)
        {
            // Runs before the form closes, so the caller sees the updated SignalMap when the
            // dialog returns OK.
            SaveSignalMap();

        }


        private void dgv_SignalMap_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {

        }
    }
}
