// Stand-in for the DevExpress grid library, which NuGet does not serve here: frmBarcode.cs only
// imports these namespaces and uses nothing from them, so they stay empty.
namespace DevExpress.XtraGrid { }
namespace DevExpress.XtraGrid.Columns { }
namespace DevExpress.XtraGrid.Views.Grid { }
namespace DevExpress.XtraGrid.Views.Layout { }
namespace DevExpress.XtraGrid.Views.BandedGrid { }
namespace DevExpress.XtraGrid.Views.Card { }
