/*
 * Builds the designer action panel for a RenlaLiaControl. GetSortedActionItems returns two
 * headers, four property items and two method items, with every label taken from the resource
 * string table. The designer finds each item's member on this list by the name that item carries.
 * The four properties read straight from the control but write through SetProperty, which goes by
 * the control's property descriptor rather than the control's member.
 */
namespace DesignerSupport
{
    using RenlaLia.Web;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Runtime.CompilerServices;

    internal class RenlaLiaDesignerActionList : DesignerActionList
    {
        /// <summary>
        /// The designed component, cast once in the constructor so the getters can read it without
        /// a descriptor lookup.
        /// </summary>
        private readonly RenlaLiaControl control;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RenlaLiaDesignerActionList(RenlaLiaDesign.RenlaLiaControlDesigner designer)
            : base(designer.Component) {
            // Throws InvalidCastException if the designer's component is not a RenlaLiaControl, so
            // this list can only be built for that control.
            control = (RenlaLiaControl)designer.Component;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override DesignerActionItemCollection GetSortedActionItems()
        {
            // Items appear in the order they are added. The category argument of each property and
            // method item places it under the header that has the same category.
            DesignerActionItemCollection items = new DesignerActionItemCollection();
            items.Add(new DesignerActionHeaderItem(ResourceStrings.StringTable.GetString(136), ResourceStrings.StringTable.GetString(190)));
            items.Add(new DesignerActionPropertyItem(ResourceStrings.StringTable.GetString(214), ResourceStrings.StringTable.GetString(236), ResourceStrings.StringTable.GetString(258), ResourceStrings.StringTable.GetString(282)));
            items.Add(new DesignerActionPropertyItem(ResourceStrings.StringTable.GetString(330), ResourceStrings.StringTable.GetString(348), ResourceStrings.StringTable.GetString(366), ResourceStrings.StringTable.GetString(390)));
            items.Add(new DesignerActionPropertyItem(ResourceStrings.StringTable.GetString(420), ResourceStrings.StringTable.GetString(438), ResourceStrings.StringTable.GetString(456), ResourceStrings.StringTable.GetString(480)));
            items.Add(new DesignerActionPropertyItem(ResourceStrings.StringTable.GetString(554), ResourceStrings.StringTable.GetString(578), ResourceStrings.StringTable.GetString(602), ResourceStrings.StringTable.GetString(626)));
            items.Add(new DesignerActionHeaderItem(ResourceStrings.StringTable.GetString(700), ResourceStrings.StringTable.GetString(726)));
            // The final true also offers this action as a designer verb, outside the action panel.
            items.Add(new DesignerActionMethodItem(this, ResourceStrings.StringTable.GetString(740), ResourceStrings.StringTable.GetString(774), ResourceStrings.StringTable.GetString(810), true));
            items.Add(new DesignerActionMethodItem(this, ResourceStrings.StringTable.GetString(824), ResourceStrings.StringTable.GetString(840), ResourceStrings.StringTable.GetString(858), true));
            return items;
        }

        public Symbology Symbology {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => control.Symbology;
            // Writing by name through SetProperty, instead of assigning control.Symbology, passes
            // the edit through the property descriptor, which lets a designer host see it as a
            // component change. The other three setters follow the same path.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ResourceStrings.StringTable.GetString(872), value);
        }

        public string Barcode {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => control.Barcode;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ResourceStrings.StringTable.GetString(894), value);
        }

        public string TopText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => control.TopText;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ResourceStrings.StringTable.GetString(912), value);
        }

        public string BottomText {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => control.BottomText;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => SetProperty(ResourceStrings.StringTable.GetString(930), value);
        }

        /// <summary>
        /// Takes no parameters, which is the shape a designer method item can invoke. It hands a
        /// resource-table string to Process.Start, which opens it through the shell.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void VisitRenlaLia() => System.Diagnostics.Process.Start(ResourceStrings.StringTable.GetString(954));

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BuyNow() => System.Diagnostics.Process.Start(ResourceStrings.StringTable.GetString(1058));

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetProperty(string propertyName, object value) {
            // The indexer matches the name exactly, including case, and returns null when no
            // property matches, so SetValue then throws NullReferenceException.
            PropertyDescriptor property = TypeDescriptor.GetProperties(control)[propertyName];
            property.SetValue(control, value);
        }
    }
}
