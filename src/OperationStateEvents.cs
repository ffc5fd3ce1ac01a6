/*
 * The form's modes; assigning AddData to OperationState clears its input boxes.
 */
namespace ZENLEREX.Win.Frm
{
    public enum OperationStateEvents { AddData, EditData, QueryData }
}
