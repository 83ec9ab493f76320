/*
 * Declares agreement operations: fetching collections, either as an observable or from local data,
 * sending reviewed agreements with a pincode, updating a single agreement, requesting a
 * confirmation SMS and clearing the cache.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FenleFen.Core.Models;
using FenleFen.Core.Api.Clients;
using Splat;
using Fusillade;
using MvvmCross.Localization;

namespace FenleFen.Core.Api.Services
{
    public interface IAgreementService
    {
        /// <summary>
        /// The Task yields an IObservable, so collections arrive through a subscription after the
        /// outer await.
        /// </summary>
        Task<IObservable<AgreementCollection>> GetAgreementsAsync(Priority priority = Priority.UserInitiated);

        Task<AgreementCollection> GetAgreementsLocalAsync();

        Task<AccordeerFileResult> SendReviewedAsync(IEnumerable<Agreement> agreement, string pincode, Priority priority = Priority.UserInitiated);

        Task<bool> UpdateAgreement(Agreement agreement);

        Task<bool> RequestConfirmationSms();

        Task ClearCache();
    }
}
