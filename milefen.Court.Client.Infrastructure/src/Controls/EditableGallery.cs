/*
 * A ribbon gallery for EditableGalleryControl that finds the layout info of a given item and
 * closes the control's caption editor whenever the gallery scrolls vertically.
 * EditableGalleryControl.CreateGallery creates it, and the scroll override relies on that owner
 * when it casts GalleryControl.
 */
using DevExpress.XtraBars.Ribbon.ViewInfo;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraBars.Ribbon.Gallery;

namespace milefen.Court.Client.Infrastructure.Controls
{
    /// <summary>
    /// 可编辑gallery
    /// </summary>
    public class EditableGallery : GalleryControlGallery
    {
        /// <summary>
        /// 可编辑gallery构造函数
        /// </summary>
        /// <param name="galleryControl">gallery控件</param>
        public EditableGallery(GalleryControl galleryControl)
            : base(galleryControl)
        {

        }

        /// <summary>
        /// 获取图元信息
        /// </summary>
        /// <param name="item">图元</param>
        /// <returns>返回图元信息</returns>
        public GalleryItemViewInfo GetItemInfo(GalleryItem item)
        {
            // Searches only the view-info group whose Group is the item's own group, then matches
            // the item by reference; it returns null when no laid-out entry matches.
            foreach (GalleryItemGroupViewInfo groupViewInfo in ViewInfo.Groups)
            {
                if (groupViewInfo.Group == item.GalleryGroup)
                {
                    foreach (GalleryItemViewInfo itemInfo in groupViewInfo.Items)
                    {
                        if (item == itemInfo.Item)
                        {
                            return itemInfo;
                        }
                    }
                }
            }

            return null;
        }
        protected override void OnScrollYPositionChanged(int oldValue)
        {
            // Once the gallery scrolls, the editor's fixed bounds no longer sit over the item's
            // caption, so the edit is closed and HideTextEdit restores the saved caption.
            base.OnScrollYPositionChanged(oldValue);
            ((EditableGalleryControl)GalleryControl).HideTextEdit();
        }
    }
}
