/*
 * Turns the error and warning lists of an occurrence booking response into one localized popup
 * each, and tells whether errors concern credits. Both display methods resolve Localization and
 * IDialogService from the container on each call. Each scans its list in order and stops at the
 * first entry whose type it has a text for, so only one problem is shown even when the response
 * carries several. Types missing from a method's mapping are skipped, not shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using App.Platform.Ioc;
using App.Platform.Services.Navigation;
using Brasalia.Core.Api;
using Member.Base.Api.Models.Occurrences;
using Member.Base.Api.Models.Serialize.Occurrence;
using static Brasalia.Core.Api.Models.Serialize.Error.Index;

namespace Member.Base.Utils
{
    public static class OccurrencesControllerHelpers
    {
        /// <summary>
        /// Credits related means one of exactly three types: no credits available, no credits
        /// required, or no credit type valid for the service. Every other type, Unknown included,
        /// gives false.
        /// </summary>
        public static bool IsCreditsRestricted(this Brasalia.Core.Api.Models.Serialize.Error.Index error) =>
            error.Type == TypeEnum.NoCreditsAvailable ||
            error.Type == TypeEnum.NoCreditsRequired ||
            error.Type == TypeEnum.NoCreditTypeValidService;

        /// <summary>
        /// True if at least one error is credits related; an empty or missing sequence gives false.
        /// </summary>
        public static bool IsCreditsRestricted(this IEnumerable<Brasalia.Core.Api.Models.Serialize.Error.Index> errors)
            => errors?.Any(x => x.IsCreditsRestricted()) == true;

        /// <summary>
        /// Shows at most one warning popup for a response, always titled with the
        /// added-to-wait-list text. Nothing is shown when the response, its occurrence or its
        /// warning list is null, or when no warning has a mapped type.
        /// </summary>
        public static async Task DisplayWarningsForOccurenceResult(this ActionResponse result)
        {
            if (result?.Occurrence?.Warnings == null) return;
            // Resolved only after the null check, so a response without warnings needs no
            // container services.
            var localization = Resolver.Resolve<Localization>();
            var warningTitle = localization.OccurrencePage.AddedToWaitList;
            var warningMessage = string.Empty;

            foreach (var warning in result.Occurrence.Warnings)
            {
                // Unmapped types fall to the discard arm, which keeps the current message; because
                // the loop ends as soon as a message is set, that value is still empty there.
                // Example: warnings [StrikePeriodViolated, SpotUnavailable, AlreadyBooked] give
                // the SpotUnavailable text, since StrikePeriodViolated has no warning arm.
                warningMessage = warning.Type switch
                {
                    TypeEnum.AlreadyBooked => localization.OccurrencePage.AlreadyBookedViolatedWarning,
                    TypeEnum.ScheduleViolated => localization.OccurrencePage.ScheduleViolatedWarning,
                    TypeEnum.ClientAgeLimitExcess => localization.OccurrencePage.ClientAgeViolatedWarning,
                    TypeEnum.DailyBookingLimitExceeded => localization.OccurrencePage.DailyBookingLimitViolatedWarning,
                    TypeEnum.DailyBookingServiceLimitExceeded => localization.OccurrencePage.DailyBookingServiceLimitViolatedWarning,
                    TypeEnum.AlreadyCancelled => localization.OccurrencePage.AlreadyCancelledWarning,
                    TypeEnum.Unknown => localization.OccurrencePage.UnknownErrorWarning,
                    TypeEnum.DuplicatedBooking => localization.OccurrencePage.DuplicatedBookingViolatedWarning,
                    TypeEnum.FutureBookingLimitExceeded => localization.OccurrencePage.FutureBookingLimitViolatedWarning,
                    TypeEnum.FutureBookingServiceLimitExceeded => localization.OccurrencePage.FutureBookingServiceLimitViolatedWarning,
                    TypeEnum.SpotUnavailable => localization.OccurrencePage.SpotUnavailableWarning,
                    TypeEnum.WaitingListLimitExceeded => localization.OccurrencePage.WaitListLimitWarning,
                    TypeEnum.LocationClientsLimitExcess => localization.OccurrencePage.LocationClientsLimitExcessViolatedWarning,
                    TypeEnum.LocationTrainersLimitExcess => localization.OccurrencePage.LocationTrainersLimitExcessViolationWarning,
                    _ => warningMessage
                };

                if (!string.IsNullOrEmpty(warningMessage))
                {
                    break;
                }
            }


            // An empty message here means no warning matched, so the method finishes without a
            // dialog.
            if (!string.IsNullOrEmpty(warningMessage))
            {
                await Resolver.Resolve<IDialogService>().PushConfirmationPopup(warningTitle, warningMessage, localization.OccurrencePage.Ok);
            }
        }

        /// <summary>
        /// Shows one failure popup for a booking response and, unlike the warning method, shows it
        /// even when the response or its occurrence is null.
        /// </summary>
        public static async Task DisplayAlertForErrorsInOccurenceResult(this ActionResponse result)
        {
            var localization = Resolver.Resolve<Localization>();
            var dialogService = Resolver.Resolve<IDialogService>();

            // These are the title and message for a missing response or occurrence: the
            // booking-failed title with a null message, which is passed to the dialog as is.
            var alertTitle = localization.OccurrencePage.BookingFailed;
            string alertMessage= null;

            // Errors are read only when an occurrence exists, and its Errors list is iterated
            // without a null check, so it must be set whenever Occurrence is.
            if (result?.Occurrence != null)
            {
                // Most error types keep this can't-join title; only ScheduleViolated and
                // ResourceSizeRestricted replace it.
                alertTitle = localization.OccurrencePage.CantJoin;

                foreach (var error in result.Occurrence.Errors)
                {
                    // The first error with a case here decides both title and message. An error
                    // type with no case leaves alertMessage null, and the loop moves on to the
                    // next error.
                    switch (error.Type)
                    {
                        // Schedule violations reuse the booking-failed title instead of
                        // can't-join.
                        case TypeEnum.ScheduleViolated:
                            alertTitle = localization.OccurrencePage.BookingFailed;
                            alertMessage = localization.OccurrencePage.ScheduleViolatedMessage;
                            break;
                        // Both credit shortages share one message, while a credit type unusable
                        // for the service gets its own.
                        case TypeEnum.NoCreditsAvailable:
                        case TypeEnum.NoCreditsRequired:
                            alertMessage = localization.OccurrencePage.CreditsViolatedMessage;
                            break;
                        case TypeEnum.NoCreditTypeValidService:
                            alertMessage = localization.OccurrencePage.CreditsCannotUsedMessage;
                            break;
                        // Resource size limits are the other case with a dedicated title.
                        case TypeEnum.ResourceSizeRestricted:
                            alertTitle = localization.OccurrencePage.AttendeesCountViolatedHeader;
                            alertMessage = localization.OccurrencePage.AttendeesCountViolatedMessage;
                            break;
                        case TypeEnum.AlreadyBooked:
                            alertMessage = localization.OccurrencePage.AlreadyBookedViolatedMessage;
                            break;
                        case TypeEnum.TimeFrameViolated:
                            alertMessage = localization.OccurrencePage.TimeFrameViolatedMessage;
                            break;
                        case TypeEnum.DailyBookingLimitExceeded:
                            alertMessage = localization.OccurrencePage.DailyBookingLimitViolatedMessage;
                            break;
                        case TypeEnum.DailyBookingServiceLimitExceeded:
                            alertMessage = localization.OccurrencePage.DailyBookingServiceLimitViolatedMessage;
                            break;
                        case TypeEnum.AlreadyCancelled:
                            alertMessage = localization.OccurrencePage.AlreadyCancelledMessage;
                            break;
                        case TypeEnum.Unknown:
                            alertMessage = localization.OccurrencePage.UnknownErrorMessage;
                            break;
                        case TypeEnum.DuplicatedBooking:
                            alertMessage = localization.OccurrencePage.DuplicatedBookingViolatedMessage;
                            break;
                        case TypeEnum.AlreadyRefunded:
                            alertMessage = localization.OccurrencePage.AlreadyRefundedMessage;
                            break;
                        case TypeEnum.FutureBookingLimitExceeded:
                            alertMessage = localization.OccurrencePage.FutureBookingLimitViolatedMessage;
                            break;
                        case TypeEnum.FutureBookingServiceLimitExceeded:
                            alertMessage = localization.OccurrencePage.FutureBookingServiceLimitViolatedMessage;
                            break;
                        case TypeEnum.ClientAgeLimitExcess:
                            alertMessage = localization.OccurrencePage.ClientAgeViolatedMessage;
                            break;
                        case TypeEnum.StrikePeriodViolated:
                            alertMessage = localization.OccurrencePage.StrikePeriodViolatedMessage;
                            break;
                        case TypeEnum.SpotUnavailable:
                            alertMessage = localization.OccurrencePage.SpotUnavailableMessage;
                            break;
                        case TypeEnum.WaitingListLimitExceeded:
                            alertMessage = localization.OccurrencePage.WaitListLimitMessage;
                            break;
                        case TypeEnum.WaitListNotEnabled:
                            alertMessage = localization.OccurrencePage.WaitListNotEnabledMessage;
                            break;
                        case TypeEnum.ClassHasAlreadyStartedViolation:
                            alertMessage = localization.OccurrencePage.ClassHasAlreadyStartedViolationMessage;
                            break;
                        case TypeEnum.LocationClientsLimitExcess:
                            alertMessage = localization.OccurrencePage.LocationClientsLimitExcessViolatedMessage;
                            break;
                        case TypeEnum.LocationTrainersLimitExcess:
                            alertMessage = localization.OccurrencePage.LocationTrainersLimitExcessViolationMessage;
                            break;
                        case TypeEnum.WaitingListConflicts:
                            alertMessage = localization.OccurrencePage.WaitingListConflictsMessage;
                            break;
                    }

                    // A null message after the switch means this error had no mapped type, so
                    // scanning continues. Example: errors [WaitListNotEnabled, AlreadyBooked] give
                    // the wait-list-not-enabled message with the can't-join title.
                    if (alertMessage != null) break;
                }

                // This is the fallback for an occurrence whose errors are all unmapped or empty,
                // so a generic can't-join message is still shown.
                if (alertMessage == null) alertMessage = localization.OccurrencePage.CantJoinMessage;
            }

            // Every path reaches this call, so each call of the method pushes exactly one
            // confirmation popup with the Ok button text.
            await dialogService.PushConfirmationPopup(alertTitle, alertMessage, localization.OccurrencePage.Ok);
        }
    }
}
