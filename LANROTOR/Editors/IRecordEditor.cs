/*
 * Declares what a record editor exposes: its current record, whether it has unsaved changes,
 * saving, showing and hiding.
 */
using LANROTOR.Recordsets;

namespace LANROTOR.Editors
{
    public interface IRecordEditor
    {
        IRecord CurrentRecord { get; set; }
        bool HasChanges { get; }

        void SaveEdits();
        void Show();
        void Hide();
    }
}
