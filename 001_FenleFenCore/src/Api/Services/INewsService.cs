/*
 * Declares a news feed returned directly as an observable of article sequences, without an outer
 * Task.
 */
using System;
using System.Collections.Generic;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Models;
using Fusillade;

namespace FenleFen.Core.Api.Services
{
    public interface INewsService
    {
        IObservable<IEnumerable<NewsArticle>> GetNewsAsync(Priority priority = Priority.UserInitiated);
    }
}
