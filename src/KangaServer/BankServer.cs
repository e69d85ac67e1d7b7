/*
 * Fetches the bank and the currency list through the economy requests and hands each outcome to
 * one IDelegate given at construction. GetBank passes the raw response on, keeping network and
 * cached results apart through two callbacks. GetCurrencies turns every hit into a Currency list
 * before reporting. Failures are logged and reported without the error table. Every callback reads
 * the delegate field set in the constructor, so it must stay valid while requests are in flight.
 */
using Core.Debugging;
using Core.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using KangaObjects;
using UnityEngine;

namespace KangaServer
{
    public class BankServer : BaseServer
    {
        /// <summary>
        /// Receiver of every result; the callbacks call it without a null check.
        /// </summary>
        private BankServer.IDelegate m_delegate;

        /// <summary>
        /// The same object is handed to the base through an as cast, so a delegate that is not a
        /// RequestBaseBehaviour reaches the base as null.
        /// </summary>
        public BankServer(BankServer.IDelegate myDelegate) : base(myDelegate as RequestBaseBehaviour)
        {
            m_delegate = myDelegate;
        }

        public void GetBank(int cacheTime = 0)
        {
            KangaRequests.BaseOptions options = new KangaRequests.BaseOptions();
            // cacheTime goes straight into cacheTimeOut, so the default of 0 is passed as is.
            options.cacheTimeOut = cacheTime;
            KangaRequests.Economy.
                GetBank(options,
                new Action<Hashtable>(BankFailCallback),
                new Action<Evrario.ResponseObjectHandler>(BankSuccessCallback),
                new Action<Evrario.ResponseObjectHandler>(BankCacheSuccessCallback));
        }

        void BankCacheSuccessCallback(Evrario.ResponseObjectHandler objHandler)
        {
            m_delegate.GetBankCacheSuccess(objHandler);
        }

        void BankSuccessCallback(Evrario.ResponseObjectHandler objHandler)
        {
            m_delegate.GetBankSuccess(objHandler);
        }

        void BankFailCallback(Hashtable errorTable)
        {
            Debugger.Log("BankFailCallback", Debugger.Severity.MESSAGE, Debugger.Categories.DATA);
            // The error table is dropped here, so the delegate learns only that the request
            // failed.
            m_delegate.GetBankFail();
        }

        public void GetCurrencies()
        {
            Evrario.CacheSearchCriteria currenciesSearchCriteria = new Evrario.CacheSearchCriteria();
            currenciesSearchCriteria.type = typeof(KangaObjects.Currency);
            currenciesSearchCriteria.includeInServerResponse = false;

            KangaRequests.BaseOptions options = new KangaRequests.BaseOptions();
            options.cacheTimeOut = 0;

            // The success method is passed for both the network and the cache callback, so the
            // delegate cannot tell cached currencies from fresh ones.
            KangaRequests.Economy.
                GetCurrencies(options,
                currenciesSearchCriteria,
                new Action<Hashtable>(CurrenciesFailCallback),
                new Action<Evrario.ResponseObjectHandler>(CurrenciesSuccessCallback),
                new Action<Evrario.ResponseObjectHandler>(CurrenciesSuccessCallback));
        }

        void CurrenciesSuccessCallback(Evrario.ResponseObjectHandler objHandler)
        {
            List<Currency> currencies = new List<Currency>();
            int numHits = objHandler.GetNumHits();
            // With zero hits the delegate still gets an empty list, not null.
            for (int i = 0; i < numHits; i++)
            {
                Currency currency = objHandler.GetHitFromIndex<Currency>(i);
                currencies.Add(currency);
            }
            m_delegate.GetCurrenciesSuccess(currencies);
        }

        void CurrenciesFailCallback(Hashtable errorTable)
        {
            Debugger.Log("CurrenciesFailCallback", Debugger.Severity.MESSAGE, Debugger.Categories.DATA);
            m_delegate.GetCurrenciesFail();
        }

        public interface IDelegate
        {
            void GetBankSuccess(Evrario.ResponseObjectHandler objHandler);
            void GetBankCacheSuccess(Evrario.ResponseObjectHandler objHandler);
            void GetBankFail();
            void GetCurrenciesSuccess(List<Currency> currencies);
            void GetCurrenciesFail();
        }
    }
}
