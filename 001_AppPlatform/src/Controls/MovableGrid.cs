/*
 * Lets the user drag a child of the inner BindableGrid up or down to reorder it. A long press
 * picks the row and locks the enclosing CustomScrollView. Move events shift the row by the finger
 * offset and slide any row it crosses out of the way. Release or cancel writes the on-screen order
 * back as the items source and passes it to Reordered. Order is always taken from each view's Y
 * plus TranslationY, so it follows where rows appear, not where they were laid out.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace App.Platform.Controls
{

    public class MovableGrid : Grid
    {

        public BindableGrid Content { get; set; }

        public Func<object, View> ActionViewForModel;

        /// <summary>
        /// The empty default handler means Invoke never meets a null delegate.
        /// </summary>
        public event Action<object> ActionViewTapped = a => { };
        public Action<object> EditAction;
        public Action<object> Reordered;

        private View _itemView;
        private List<View> _itemSource;
        private CustomScrollView _scroll;
        private int _currentIndex;
        /// <summary>
        /// Updated by every touch event; moves are ignored unless the gesture came from a long
        /// press.
        /// </summary>
        private bool _isLongPressInvoked = false;

        public MovableGrid()
        {
            Content = new BindableGrid();
            Children.Add(Content);
        }

        private void StartEdit(Point startPoint)
        {
            _scroll = GetScroll(this);
            _scroll.Scrollable = false;
            _itemView.Scale = 0.9;
            // Snapshot of the children sorted top to bottom as drawn; _currentIndex is the dragged
            // row's slot in it.
            _itemSource = Content.Children
                .OrderBy((x) => x.Y + x.TranslationY).ToList();
            _currentIndex = _itemSource.IndexOf(_itemView);
            // Raising the child draws it above its neighbours while it passes over them.
            Content.RaiseChild(_itemView);
        }

        public virtual void TriggerActionViewTapped(object model)
        {
            ActionViewTapped.Invoke(model);
        }

        private void CancelEdit()
        {
            if (_itemView != null)
            {
                var dataSource = Content.Children.OrderBy((x) => x.Y + x.TranslationY)
                    .Select(x => x.BindingContext).ToList();
                // Binding a new collection in on-screen order lets the layout rebuild its children
                // in that order.
                BindableLayout.SetItemsSource(Content, new ObservableCollection<object>(dataSource));
                _itemView = null;
                _currentIndex = -1;
                _scroll.Scrollable = true;
                Reordered?.Invoke(dataSource);
            }
        }

        public void OnTouchedView(object sender, TouchActionEventArgs e)
        {
            _isLongPressInvoked = e.IsLongPressInvoked;
            if (e.ActionType == SKTouchAction.Moved)
            {
                OnMove(e.Offset);
            }

            if (e.ActionType == SKTouchAction.Released || e.ActionType == SKTouchAction.Cancelled)
            {
                CancelEdit();
            }
        }

        public void OnLongTouch(object sender, LongPressEventArgs e)
        {
            if (sender is View item)
            {
                // The touched element sits two levels below the row view that moves.
                _itemView = (View)item.Parent.Parent;
            }

            StartEdit(e.Location);
        }

        private void OnMove(Point offset)
        {
            if (_isLongPressInvoked && _itemView != null)
            {
                _itemView.TranslationY += offset.Y;
                var itemViewIndex = GetIndex(_itemView);

                if (_currentIndex != itemViewIndex)
                {
                    var itemViewTop = _itemView.Y + _itemView.TranslationY;
                    foreach (var item in _itemSource)
                    {
                        if (item != _itemView)
                        {
                            var itemTop = item.Y + item.TranslationY;
                            if (itemViewTop >= itemTop && itemViewTop < itemTop + item.Height)
                            {
                                // Example: dragging down from slot 1 to slot 2 gives _currentIndex
                                // < itemViewIndex, so the crossed row moves up by the dragged
                                // row's height into the freed slot. Dragging up moves it down
                                // instead.
                                item.TranslationY = (_currentIndex > itemViewIndex)
                                    ? item.TranslationY + _itemView.Height
                                    : item.TranslationY - _itemView.Height;
                            }
                        }
                    }
                    // The list is re-sorted after the shift so later lookups see the new
                    // positions.
                    _itemSource = Content.Children.OrderBy((x) => x.Y + x.TranslationY).ToList();
                    _currentIndex = itemViewIndex;
                }
            }
        }

        private int GetIndex(View view)
        {
            var itemViewTop = view.Y + view.TranslationY;
            foreach (var item in _itemSource)
            {
                if (item != view)
                {
                    var itemTop = item.Y + item.TranslationY;
                    // The hit band uses the smaller height. A dragged row 40 tall with its top at
                    // 130 over a row at 100 that is 50 tall checks 100 to 140, so it takes that
                    // row's slot.
                    var itemOffset = (view.Height < item.Height) ? view.Height : item.Height;
                    if (itemViewTop >= itemTop && itemViewTop < itemTop + itemOffset)
                    {
                        return _itemSource.IndexOf(item);
                    }
                }
            }
            return _itemSource.IndexOf(view);
        }

        private CustomScrollView GetScroll(Element view)
        {
            // The first scroll view found is cached for later drags. The walk up the parents
            // yields null if there is none.
            if (_scroll != null)
            {
                return _scroll;
            }
            if (view == null)
            {
                return null;
            }
            _scroll = (view as CustomScrollView) ?? GetScroll(view.Parent);
            return _scroll;
        }
    }
}
