// Replaces DevExpress (not served): placeholder until the grid types land.
namespace DevExpress.Utils { }
