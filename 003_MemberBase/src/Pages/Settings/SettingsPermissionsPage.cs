/*
 * Builds a grouped list of switches that decide which linked accounts may book for whom. The
 * profile fetched at load yields one section for the signed-in user and one section per linked
 * client. Each switch is an Item that adds or removes a client id in a shared booking list. After
 * a 1.5 second pause, the Item posts both permission lists back to the server. Items that share a
 * token-source factory cancel each other's pending posts, so toggles in one section that fall
 * within 1.5 seconds of each other end in one request.
 */
using Brasalia.Core.Api;
using Member.Base.Api.Controllers.Users;
using Member.Base.Api.Models.Profile.Permissions;
using App.Platform.CollectionItems;
using App.Platform.Extensions;
using App.Platform.Ioc;
using App.Platform.Pages;
using App.Platform.Services.PreferenceService;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Member.Base.Pages.Settings
{
    [Provides(typeof(SettingsPermissionsPage))]
    public class SettingsPermissionsPage : AsyncBaseListViewPageWithIntent<EmptyIntent, CollectionSwitchItem>
    {
        public static bool IsAvailable { get; set; } = true;

        protected override bool IsGroupedCollection => true;

        public SettingsPermissionsPage() { }

        protected override void SetupControls()
        {
            base.SetupControls();

            this.Title = this.Localization.SettingsPage.Permissions.ToUpper();
            // These paths name Item's Title and IsEnabled properties, so renaming either property
            // leaves the switch cells unbound.
            ListCellBindings = new string[] { "Model.Title", "Model.IsEnabled" };
        }
        protected override async Task LoadPageAsync()
        {
            var profile = (await new global::App.Platform.Api.Controllers.Users.ProfileController().ShowAsync())?.Data.User;
            // With no profile, ItemsSource is never set and the page stays empty.
            if (profile == null)
                return;

            var dataList = new List<object>();

            // One factory is shared by all of the signed-in user's switches, so a toggle cancels a
            // pending post from any other switch in that section; each post carries the whole list
            // anyway.
            var tokenSourceFactory = Item.BuildTokeSourceFactory();
            dataList.Add(String.Format(Localization.SettingsPermissionsPage.WhoCanBookForPattern, Localization.SettingsPermissionsPage.I));
            foreach (var childItem in profile.LinkedClients)
            {
                // Inserting at IndexOf + 1 keeps the user's own switches right after the first
                // heading, ahead of sections appended in earlier passes. With clients A and B, the
                // list after A is [heading, A, heading A, Me, B]; B is then inserted at index 2,
                // giving [heading, A, B, heading A, Me, B].
                dataList.Insert(
                    profile.LinkedClients.IndexOf(childItem) + 1,
                    new Item(
                        childItem.Name,
                        profile.Id,
                        childItem.Id,
                        profile.HashedPermissions.BookFor,
                        profile.HashedPermissions.EmailRedirectionFor,
                        tokenSourceFactory));

                // Each linked client gets its own factory, so its section debounces separately
                // from the user's section.
                var childTokenSourceFactory = Item.BuildTokeSourceFactory();
                dataList.Add(String.Format(Localization.SettingsPermissionsPage.WhoCanBookForPattern, childItem.Name));
                // This switch toggles the signed-in user's id in the child's BookFor list and
                // posts it under the child's id.
                dataList.Add(
                    new Item(
                        Localization.SettingsPermissionsPage.Me,
                        childItem.Id,
                        profile.Id,
                        childItem.HashedPermissions.BookFor,
                        childItem.HashedPermissions.EmailRedirectionFor,
                        childTokenSourceFactory));

                // Except with a one-element sequence drops the current child, leaving one switch
                // for each other linked client in this child's section.
                foreach (var item in profile.LinkedClients.Except(Enumerable.Repeat(childItem, 1)))
                {
                    dataList.Add(new Item(
                        item.Name,
                        childItem.Id,
                        item.Id,
                        childItem.HashedPermissions.BookFor,
                        childItem.HashedPermissions.EmailRedirectionFor,
                        childTokenSourceFactory));
                }
            }

            this.ItemsSource = dataList.GroupCollection();
        }

        public class Item
        {
            private bool _isEnabled;
            private readonly long _userId;
            private readonly long _clientId;
            /// <summary>
            /// Held by reference, so every Item built from the same profile list edits and posts
            /// that one list.
            /// </summary>
            private readonly List<long> _bookFor;
            private readonly Func<CancellationTokenSource> _refreshTokenSource;

            protected List<long> EmailRedirectionFor { get; set; }

            /// <summary>
            /// Derived types change which list a toggle edits; the base edits the booking list.
            /// </summary>
            protected virtual List<long> ControlList => _bookFor;

            public Item(
                string title,
                long userId,
                long clientId,
                List<long> bookFor,
                List<long> emailRedirectionFor,
                Func<CancellationTokenSource> refreshTokenSource)
            {
                Title = title;
                _userId = userId;
                _clientId = clientId;
                _bookFor = bookFor;
                EmailRedirectionFor = emailRedirectionFor;
                _refreshTokenSource = refreshTokenSource;

                // ControlList is virtual and the derived override reads EmailRedirectionFor, so
                // that property must be assigned before this line.
                _isEnabled = ControlList.Contains(clientId);
            }

            public string Title { get; }

            public bool IsEnabled
            {
                get => _isEnabled;
                set
                {
                    if (_isEnabled == value)
                        return;
                    _isEnabled = value;

                    // Removing before adding keeps the id from being appended a second time when
                    // it was already present.
                    ControlList.Remove(_clientId);
                    if (value)
                        ControlList.Add(_clientId);

                    // Getting a new token source cancels the one handed out for the previous
                    // toggle that shares this factory.
                    var tokenSource = _refreshTokenSource();
                    var cancellationToken = tokenSource.Token;
                    System.Threading.Tasks.Task.Run(async () =>
                    {
                        // After the 1.5 second wait, the request is sent only if no later toggle
                        // from the same factory has cancelled this token.
                        await System.Threading.Tasks.Task.Delay(1500);

                        if (cancellationToken.IsCancellationRequested)
                            return;

                        await MakeUpdateRequest().ConfigureAwait(false);
                    });
                }
            }

            public static Func<CancellationTokenSource> BuildTokeSourceFactory()
            {
                // The closure captures one variable per factory; each call cancels the previous
                // source and replaces it.
                CancellationTokenSource tokenSource = null;
                return () =>
                {
                    tokenSource?.Cancel();
                    tokenSource = new CancellationTokenSource();
                    return tokenSource;
                };
            }

            private async Task MakeUpdateRequest()
            {
                // Both lists are sent whichever one ControlList edits, so the server receives the
                // current state of each.
                var response = await new ProfileController().PermissionsAsync(new()
                {
                    User = new()
                    {
                        Id = _userId,
                        HashedPermissions = new()
                        {
                            Client = new()
                            {
                                EmailRedirectionFor = EmailRedirectionFor,
                                BookFor = _bookFor
                            }
                        }
                    }
                });

                // On success the returned user replaces the cached profile; a failed response
                // changes nothing here.
                if (response.IsSuccessStatusCode)
                    Resolver.Resolve<IBasePreferences>().CurrentUserProfile = response.Data.User;
            }
        }
    }
}
