/*
 * Drives the modal pages that add one attendee to, or remove attendees from, the hearings selected
 * in a grid. InitView saves the selected hearing rows and the page being opened in state, puts a
 * new attendee or attendee collection into CompList under one ID, and opens the matching modal
 * window. When the list page loads, InitialLoad reads each selected hearing, keeps all of its
 * attendees in a preserved list and shows each attendee only once. OnSaveAttendee adds the edited
 * attendee to every selected hearing in one transaction. OnDeleteAttendees deletes every preserved
 * attendee whose name and title match the chosen row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Search;

namespace Welririx.CDR.CodeEnforcement
{
  /// <summary>
  /// Приложение для работы с участниками слушания
  /// </summary>
  public class HearingAttendeeApplet : ChildVisualApplet
  {
    #region Private state variables

    /// <summary>
    /// ID under which InitView stores either the single attendee or the attendee collection in
    /// CompList, and under which InitialLoad and OnSaveAttendee read it back.
    /// </summary>
    private const string m_ATTENDEE = "CaseHearingAttendee";
    /// <summary>
    /// Control ID of the attendee grid whose DeletedKeys OnDeleteAttendees reads.
    /// </summary>
    private const string m_ATTENDEE_LIST_ID = "gdAttendeeList";

    private const string m_Moniker_Hearing = "Welririx.CDR.CodeEnforcement.CaseHearing";
    private const string m_Moniker_HearingAttendee = "Welririx.CDR.CodeEnforcement.CaseHearingAttendee";
    private const string m_Moniker_HearingAttendeeCollection = "Welririx.CDR.CodeEnforcement.CaseHearingAttendeeCollection";
    #endregion

    #region Public Properties

    /// <summary>
    /// Returns the attendee page even when InitView opened the attendee list page.
    /// </summary>
    protected override string PageUrl
    {
      get
      {
        return this.PagePath + "/HearingAttendee.aspx";
      }
    }
    #endregion

    #region Public methods
    protected override Result SetDefaultValues()
    {
      Result r = Result.Success;

      try
      {
        r = base.SetDefaultValues();
        if (r.IsSuccess)
        {
          // CompList is cleared only after the base defaults succeed, so a component left from an
          // earlier add or remove is not picked up by ID; on an exception r keeps its last
          // assigned value.
          r = this.CompList.Clear();
        }
      }
      catch (Exception e)
      {
        this.OpenErrorBox(e);
      }
      return r;
    }

    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      // These keys are written by InitView and InitialLoad, so clearing them keeps a later view
      // from reading old rows or an old preserved list.
      this.ClearStateValue("CurrentPage");
      this.ClearStateValue("SelectedHearingRows");
      this.ClearStateValue("PreservedList");
    }
    
    /// <summary>
    /// Инициализация интерфейса приложения
    /// </summary>
    /// <param name="oSource">Операция над участниками слушания: добавить или   удалить</param>
    /// <param name="oSelectedRows">Выбранные записи (слушания)</param>
    public Result InitView(object oSource, object oSelectedRows)
    {
      Result r = Result.Success;

      // The rows are saved even when oSource is null or is neither "Add" nor "Remove"; in that
      // case no window opens and success is returned.
      SaveStateValue("SelectedHearingRows", oSelectedRows);

      if (oSource != null)
      {
        string sSource = oSource.ToString();

        if (sSource.CompareTo("Add") == 0)
        {
          // The new attendee is what the form edits; OnSaveAttendee reads it back from CompList by
          // m_ATTENDEE.
          ICaseHearingAttendee hearingAttendee = (ICaseHearingAttendee)this.NewComponent(m_Moniker_HearingAttendee, CurrentUser);
          if (hearingAttendee != null)
          {
            this.CompList.Add(hearingAttendee, m_ATTENDEE);
          }

          // CurrentPage tells InitialLoad which page is loading; only the list page triggers the
          // extra loading.
          this.SaveStateValue("CurrentPage", "HearingAttendee.aspx");

          r = OpenModalWindow(this.PagePath + "/HearingAttendee.aspx", 500, 336, "Hearing Attendee");
        }
        else if (sSource.CompareTo("Remove") == 0)
        {
          // Starts empty; InitialLoad fills it with one entry per distinct attendee.
          ICaseHearingAttendeeCollection hearingAttendeeCollection = (ICaseHearingAttendeeCollection)this.NewComponent(m_Moniker_HearingAttendeeCollection, CurrentUser);

          if (hearingAttendeeCollection != null)
          {
            this.CompList.Add(hearingAttendeeCollection, m_ATTENDEE);
          }

          this.SaveStateValue("CurrentPage", "AttendeeList.aspx");
          r = OpenModalWindow(this.PagePath + "/AttendeeList.aspx", 500, 436, "Hearing Attendee List");
        }
      }

      return r;
    }

    /// <summary>
    /// Коллекция Имен участников слушания (для того чтобы показать только  уникальные записи).
    /// </summary>
    protected override Result InitialLoad()
    {
      Result r = base.InitialLoad();

      if (r.HasFailed)
      {
        return r;
      }

      string sCurrentPage = (string)this.GetStateValue("CurrentPage");

      // The attendee page needs only the base load, so only the list page loads the selected
      // hearings.
      if (sCurrentPage.CompareTo("AttendeeList.aspx") == 0)
      {
        GridState.GridRowCollection rows = (GridState.GridRowCollection)this.GetStateValue("SelectedHearingRows");

        if (rows != null)
        {
          ICaseHearingAttendeeCollection hearingAttendeeCollection = (ICaseHearingAttendeeCollection)CompList.GetByID(m_ATTENDEE);
          // The preserved list keeps every attendee of every selected hearing, duplicates
          // included, so a later delete can reach each hearing's copy.
          ICaseHearingAttendeeCollection preservedList = (ICaseHearingAttendeeCollection)this.NewComponent(m_Moniker_HearingAttendeeCollection, CurrentUser);

          if (hearingAttendeeCollection != null && preservedList != null)
          {

            foreach (GridState.GridRow row in rows)
            {
              object oKey = row.Cells.GetByInternalColumnID("CaseHearingKey").Value;

              ICaseHearing caseHearing = (ICaseHearing)this.NewComponent(m_Moniker_Hearing, CurrentUser);

              if (caseHearing != null)
              {
                // The CaseHearingKey cell of each selected row is converted to an int and used to
                // load that hearing.
                caseHearing.CaseHearingKey = Converter.CastToInt(oKey);
                r = caseHearing.LoadByKey();

                // A hearing that is not found is skipped rather than treated as a failure.
                if (r.IsSuccess && !r.IsNoDataFound)
                {
                  foreach (ICaseHearingAttendee hearingAttendee in caseHearing.HearingAttendees)
                  {
                    // A failed add returns at once, so PreservedList is not saved.
                    r = preservedList.Add(hearingAttendee);
                    if (r.HasFailed) return r;
                    // FindAttendee decides what counts as a duplicate. For example, two selected
                    // hearings that share one attendee give two preserved entries but only one
                    // entry in the displayed collection.
                    bool bFound = hearingAttendeeCollection.FindAttendee(hearingAttendee);

                    if (!bFound)
                    {
                      r = hearingAttendeeCollection.Add(hearingAttendee);
                      if (r.HasFailed)
                      {
                        break;
                      }
                    }
                  }

                  // Ends the outer loop after a failure in the inner one.
                  if (r.HasFailed) break;
                }
              }
            }

            if (r.IsSuccess)
            {
              // Saved only when the whole load succeeded; OnDeleteAttendees depends on it.
              this.SaveStateValue("PreservedList", preservedList);
            }
          }
        }
      }

      return r;
    }

    /// <summary>
    /// Сохранение выбранных записей (участников слушания)
    /// </summary>
    public Result OnSaveAttendee()
    {
      Result r = Result.Success;

      try
      {
        // When validation fails, success is returned with nothing saved, and the modal stays open.
        if (!this.ValidatePageControls())
        {
          return r;
        }

        ICaseHearingAttendee hearingAttendee = (ICaseHearingAttendee)this.CompList.GetByID(m_ATTENDEE);

        if (hearingAttendee != null)
        {

          GridState.GridRowCollection rows = (GridState.GridRowCollection)this.GetStateValue("SelectedHearingRows");

          if (rows != null)
          {
            // One attendee object is reused for every row inside a single transaction. For
            // example, rows with hearing keys 7 and 9 cause two Add calls, first with key 7 and
            // then with key 9, followed by one commit.
            r = hearingAttendee.BeginTransaction();

            if (r.HasFailed) return r;

            try
            {
              foreach (GridState.GridRow row in rows)
              {
                object oKey = row.Cells.GetByInternalColumnID("CaseHearingKey").Value;
                hearingAttendee.CaseHearing.CaseHearingKey = Converter.CastToInt(oKey);
                // Clears any attendee key left from the previous pass before the next Add.
                hearingAttendee.HearingAttendeeKey = 0;
                r = hearingAttendee.Add();

                if (r.HasFailed)
                {
                  break;
                }
              }

              if (r.IsSuccess)
              {
                r = hearingAttendee.CommitTransaction();

                if (r.IsSuccess)
                {
                  // The modal closes only after the commit succeeds.
                  r = this.CloseModalView();
                }
              }
              else
              {
                // += merges the rollback result into the failure result.
                r += hearingAttendee.RollBackTransaction();
              }
            }
            catch (Exception e)
            {
              // An exception rolls back and fails with its message.
              r = new Result(100, ResultSeverity.Error, e.Message);
              if (hearingAttendee != null)
              {
                r += hearingAttendee.RollBackTransaction();
              }
            }
          }
        }
      }
      catch (Exception e)
      {
        this.OpenErrorBox(e);
      }

      return r;
    }

    /// <summary>
    /// Закрытие обработки
    /// </summary>
    public Result OnCloseAttendee()
    {
      return this.CloseModalView();
    }

    /// <summary>
    /// Удаление выбранных записей (участников слушания)
    /// </summary>
    public Result OnDeleteAttendees()
    {
      Result r = Result.Success;

      ArrayList deletedHearingArray = new ArrayList();

      GridState grid = (GridState)this.GetControlValue(m_ATTENDEE_LIST_ID);

      if (grid == null || grid.DeletedKeys.Count == 0)
      {
        // Fails when the grid is missing or no row was marked for deletion.
        return new Result(100, ResultSeverity.Error, "Could not find grid or grids deleted keys in control list");
      }

      // Only the first deleted key is used; any other keys are ignored.
      int iHearingAttendeeKey = Converter.CastToInt(grid.DeletedKeys[0].ToString());

      ICaseHearingAttendee hearingAttendee = (ICaseHearingAttendee)this.NewComponent(m_Moniker_HearingAttendee, CurrentUser);

      if (hearingAttendee != null)
      {
        hearingAttendee.HearingAttendeeKey = iHearingAttendeeKey;

        // The attendee is loaded to obtain the Name and Title used for matching.
        r = hearingAttendee.LoadByKey();

        if (r.IsSuccess && !r.IsNoDataFound)
        {
          // The preserved list comes from InitialLoad; if it is absent, nothing is deleted and the
          // load result is returned.
          ICaseHearingAttendeeCollection attendees = (ICaseHearingAttendeeCollection)this.GetStateValue("PreservedList");

          if (attendees != null)
          {
            r = hearingAttendee.BeginTransaction();

            if (r.HasFailed) return r;

            try
            {
              foreach (ICaseHearingAttendee attendee in attendees)
              {
                // Matching by Name and Title removes the same attendee from every loaded hearing,
                // not only the row that was picked.
                if (attendee.Name == hearingAttendee.Name && 
                    attendee.Title == hearingAttendee.Title)
                {
                    r = attendee.Delete();

                  if (r.HasFailed)
                  {
                    break;
                  }

                  // Deleted items are collected here and removed after the loop, because removing
                  // them inside the foreach would change the collection being enumerated.
                  deletedHearingArray.Add(attendee);
                }
              }

              if (r.IsSuccess)
              {
                r = hearingAttendee.CommitTransaction();

                if (r.IsSuccess)
                {
                  foreach (Object o in deletedHearingArray)
                  {
                    ICaseHearingAttendee deletedAttendee = (ICaseHearingAttendee)o;
                    // Items leave the preserved list only after the commit, so deletes that were
                    // rolled back stay in the list.
                    attendees.Remove(deletedAttendee);
                  }
                }
              }
              else
              {
                r += hearingAttendee.RollBackTransaction();
              }
            }
            catch (Exception e)
            {
              r = new Result(100, ResultSeverity.Error, e.Message);
              if (hearingAttendee != null)
              {
                r += hearingAttendee.RollBackTransaction();
              }
            }
          }
        }
      }

      return r;
    }

    #endregion
    #region private methods
    /// <summary>
    /// Returns the first control value key that ends with sName, or an empty string if none does;
    /// the dictionary's enumeration order decides which key comes first.
    /// </summary>
    private string GetControlName(string sName)
    {
      string strControlName = "";
      IDictionaryEnumerator enumControlVal = this.VContext.ControlValues.GetEnumerator();
      if (enumControlVal != null)
      {
        while (enumControlVal.MoveNext())
        {
          if (enumControlVal.Key.ToString().EndsWith(sName))
          {
            strControlName = enumControlVal.Key.ToString();
            break;
          }
        }        
      }
      return strControlName;
    }
    #endregion
  }
}
